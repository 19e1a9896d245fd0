using System;
using System.Collections.Generic;
using Game.Api.Accounts;
using Game.Api.Effects;
using Game.Api.Models;
using Game.GameData;
using Game.Logic.FreeMode.FreeModeRules;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Logic.Gameplay.GameRules;
using Game.Data.Player.Inventory;
using Game.DailyReward.Action;
using Game.Pagination;
using Game.PlayerData;
using Game.Social;
using Void = Garvotor.Utils.Void;

namespace Game.Api
{
    public interface ICommandsManager
    {
        void GetGameplaySettings(Action<IGameplaySettings> successCallback, Action<string, string> failCallback);
        void ExtendChallengeTime(TimeExtension extension, Action<Validation> validationCallback, Action successCallback, Action<string, string> failCallback);
        void GetFreeModeRules(Action<List<IFreeModeRule>> successCallback, Action<string, string> failCallback);
        void GetBlueprint(string blueprintId, Action<BlueprintDefinition> successCallback, Action<string, string> failCallback);
        void GetBlueprints(List<string> blueprintsIds, Action<List<BlueprintDefinition>> successCallback, Action<string, string> failCallback);
        void GetPersonalBlueprint(string blueprintId, Action<BlueprintDefinition> successCallback, Action<string, string> failCallback);
        void GetPersonalBlueprints(List<string> blueprintsIds, Action<List<BlueprintDefinition>> successCallback, Action<string, string> failCallback);
        void GetFriendPersonalBlueprint(string friendUserId, string blueprintId, Action<BlueprintDefinition> successCallback, Action<string, string> failCallback);
        void SaveNewUserModel(BlueprintDefinition blueprint, Action<string> successCallback, Action<string, string> failCallback = null);
        void EditUserModel(BlueprintDefinition blueprint, Action<Validation> validationCallback = null, Action<string> successCallback = null, Action<string, string> failCallback = null);
        void SignUpGuest(Action<Validation> validationCallback, Action<Credentials> successCallback, Action<string, string> failCallback);
        void SignUpSocial(SocialCredentials socialCredentials, Action<Validation> validationCallback, Action<Credentials> successCallback, Action<string, string> failCallback);
        void SocialLogin(SocialCredentials socialCredentials, Action successCallback = null);
        void LinkSocial(SocialCredentials socialCredentials, Action<Validation> validationCallback, Action<Credentials> successCallback, Action<string, string> failCallback);
        void CompleteSocialChallenge(string challengeId, Action<List<IEffect>> successCallback, Action<string, string> failCallback = null);
        void RegisterDevice(string deviceId, string notificationToken, Action successCallback, Action<string, string> failCallback);
        void CompleteChallenge(bool success, int seconds, bool quit, Action<List<IEffect>> successCallback, Action<string, string> failCallback);
        void ActivateIsland(string islandId, Action<Validation> validationCallback, Action successCallback, Action<string, string> failCallback);
        void ActivateStage(string stageId, Action<Validation> validationCallback, Action successCallback, Action<string, string> failCallback);
        void SellModel(string modelId, Action<Validation> validationCallback, Action successCallback, Action<string, string> failCallback);
        void RateModel(string modelId, Valuation valuation, Action successCallback, Action<string, string> failCallback);
        void SetPreference(string key, string value, Action successCallback, Action<string, string> failCallback);
        void AddFunds(string type, int quantity, Action<Validation> validationCallback = null, Action successCallback = null, Action<string, string> failCallback = null);
        void AddPendentAd(Action successCallback = null, Action<string, string> failCallback = null);
        void DecreasePendentAds(Action successCallback = null, Action<string, string> failCallback = null);
        void RenameUserModel(string blueprintId, string displayName, Action<string> successCallback, Action<string, string> failCallback = null);
        void RemoveUserModel(string blueprintId, Action<Validation> validationCallback = null, Action successCallback = null, Action<string, string> failCallback = null);
        void RegisterFreeModeFirstAccess(Action successCallback = null, Action<string, string> failCallback = null);
        void ActivatePatch(string patchId, Action<Validation> validationCallback, Action successCallback = null, Action<string, string> failCallback = null);
        void ActivateLot(string lotId, Action<Validation> validationCallback, Action successCallback = null, Action<string, string> failCallback = null);
        void StopSpot(string spotId, Action<Validation> validationCallback, Action successCallback = null, Action<string, string> failCallback = null);
        void RegisterReplaceModelFirstTime(Action successCallback = null, Action<string, string> failCallback = null);
        void RegisterRemoveModelFirstTime(Action successCallback = null, Action<string, string> failCallback = null);
        void RegisterTimeSkippedFirstTime(Action successCallback = null, Action<string, string> failCallback = null);
        void CompleteManyStages(int manyStages, Action<Validation> validationCallback, Action successCallback = null, Action<string, string> failCallback = null);
        void ApplyPlayerPresets(string presetsId, Action<Credentials> successCallback = null, Action<string, string> failCallback = null);
        void GetPlayerPresetsStatus(string presetsId, Action<string> successCallback, Action<string, string> failCallback);
        void ClaimCollection(string collectionId, Action<List<IEffect>> successCallback, Action<string, string> failCallback = null);
        void ShareModel(string modelId, Action<List<IEffect>> successCallback, Action<string, string> failCallback);
        void ClaimPeriodicReward(Action<Game.PeriodicReward.Domain.PeriodicReward> successCallback);
        void ActivateDailyReward(Action<Void> successCallback);
        void CreateProfile(string name, UserGender gender, int age, UserAvatar avatar, Action<Validation> validationCallback, Action successCallback, Action<string, string> failCallback);
        void StartSpot(string spotId, string modelId, ModelType modelType, Action<Validation> validationCallback, Action successCallback = null, Action<string, string> failCallback = null);
        void UpdateStageStats(string stageId, Action<StageStats> successCallback, Action<string, string> failCallback);
        void GetUserModels(Action<Page<PersonalInventoryItem>> successCallback = null, Action<string, string> failCallback = null);
        void GetDailyRewardBoard(Action<DailyRewardBoard> successCallback, Action<string, string> failCallback = null, bool waitForResponse = true);
        void ClaimDailyReward(Game.DailyReward.Domain.DailyReward reward, Action<List<IEffect>> successCallback);
        void GetPowerUps(Action<List<PowerUp.Domain.PowerUp>> successCallback, Action<string, string> failCallback);
        void UsePowerUp(PowerUp.Domain.PowerUp powerUp, Action<Validation> validationCallback, Action successCallback, Action<string, string> failCallback = null);
        void BuyPowerUp(PowerUp.Domain.PowerUp powerUp, int quantity, Action<Validation> validationCallback, Action successCallback = null, Action<string, string> failCallback = null);
    }
}
