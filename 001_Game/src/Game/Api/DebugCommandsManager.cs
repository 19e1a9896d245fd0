/*
 * Wraps another ICommandsManager and forwards each command to it with the same arguments, so it
 * can stand wherever the interface is expected. Four commands add a step: ExtendChallengeTime,
 * CompleteChallenge, ActivateStage and CompleteStage. Each reads CheckStateManager.CurrentState
 * before forwarding. In its success callback it passes that snapshot, with the request or
 * response, to a CheckStateManager.Instance method and only then invokes the caller's success
 * callback. Validation and failure callbacks are never wrapped, so a rejected or failed command
 * runs no check. Apart from the wrapped manager, the class holds no state.
 */
using System;
using System.Collections.Generic;
using Garvotor.Game.UserChallenges;
using Game.Api.Accounts;
using Game.Api.Effects;
using Game.Api.Models;
using Game.Api.Profiles;
using Game.Api.States;
using Game.Api.Worlds;
using Game.Data.Challenge;
using Game.DailyReward.Action;
using Game.Data.Player.Collections;
using Game.Data.Player.Inventory;
using Game.GameData;
using Game.Logic.FreeMode.FreeModeRules;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Logic.Gameplay.GameRules;
using Game.Pagination;
using Game.PlayerData;
using Game.PowerUp.Domain;
using Game.PeriodicReward.Domain;
using Game.Social;
using Garvotor.Utils;
using DailyRewardDomain = Game.DailyReward.Domain;
using PowerUpDomain = Game.PowerUp.Domain;

namespace Game.Api
{
    /// <summary>
    /// Because the class implements ICommandsManager, any member added to the interface must also
    /// be forwarded here, or the class no longer compiles. Every result a caller sees comes from
    /// the wrapped instance.
    /// </summary>
    public class DebugCommandsManager : ICommandsManager
    {
        /// <summary>
        /// The inner implementation that does the real work. It is set once in the constructor and
        /// never replaced, so all forwarded calls reach the same instance.
        /// </summary>
        ICommandsManager manager;

        /// <summary>
        /// There is no null check. A null manager is stored as is, and the first forwarded call
        /// then throws NullReferenceException. Wrapping a DebugCommandsManager in another one
        /// works, and the checks then run once per layer.
        /// </summary>
        public DebugCommandsManager(ICommandsManager manager)
        {
            this.manager = manager;
        }

        /// <summary>
        /// Like most members below, this is a pure pass-through: arguments and callbacks reach the
        /// inner manager unchanged. Which callback is invoked, and when, is decided entirely there.
        /// </summary>
        public void SignUpGuest(Action<Validation> validationCallback, Action<Credentials> successCallback, Action<string, string> failCallback)
        {
            manager.SignUpGuest(validationCallback, successCallback, failCallback);
        }

        public void SignUpSocial(SocialCredentials socialCredentials, Action<Validation> validationCallback, Action<Credentials> successCallback, Action<string, string> failCallback)
        {
            manager.SignUpSocial(socialCredentials, validationCallback, successCallback, failCallback);
        }

        /// <summary>
        /// The null default applies only when the call goes through a DebugCommandsManager
        /// reference; calls through ICommandsManager use the interface's defaults. Either way the
        /// value is passed on explicitly, so the inner manager's own defaults never apply.
        /// </summary>
        public void SocialLogin(SocialCredentials socialCredentials, Action successCallback = null)
        {
            manager.SocialLogin(socialCredentials, successCallback);
        }

        public void LinkSocial(SocialCredentials socialCredentials, Action<Validation> validationCallback, Action<Credentials> successCallback, Action<string, string> failCallback)
        {
            manager.LinkSocial(socialCredentials, validationCallback, successCallback, failCallback);
        }

        public void GetSocialChallenge(Action<List<SocialChallenge>> successCallback, Action<string, string> failCallback = null)
        {
            manager.GetSocialChallenge(successCallback, failCallback);
        }

        /// <summary>
        /// Effects returned here go straight to the caller without being handed to
        /// CheckStateManager, unlike CompleteChallenge and CompleteStage.
        /// </summary>
        public void CompleteSocialChallenge(string challengeId, Action<List<IEffect>> successCallback, Action<string, string> failCallback = null)
        {
            manager.CompleteSocialChallenge(challengeId, successCallback, failCallback);
        }

        public void GetPlayerState(Action<PlayerState> successCallback, Action<string, string> failCallback = null)
        {
            manager.GetPlayerState(successCallback, failCallback);
        }

        public void CreateProfile(string name, UserGender gender, int age, UserAvatar avatar, Action<Validation> validationCallback, Action successCallback, Action<string, string> failCallback)
        {
            manager.CreateProfile(name, gender, age, avatar, validationCallback, successCallback, failCallback);
        }

        public void RegisterDevice(string deviceId, string notificationToken, Action successCallback, Action<string, string> failCallback)
        {
            manager.RegisterDevice(deviceId, notificationToken, successCallback, failCallback);
        }

        public void GetBlueprint(string blueprintId, Action<BlueprintDefinition> successCallback, Action<string, string> failCallback)
        {
            manager.GetBlueprint(blueprintId, successCallback, failCallback);
        }

        public void GetPersonalBlueprint(string blueprintId, Action<BlueprintDefinition> successCallback, Action<string, string> failCallback)
        {
            manager.GetPersonalBlueprint(blueprintId, successCallback, failCallback);
        }

        public void GetFriendPersonalBlueprint(string friendUserId, string blueprintId, Action<BlueprintDefinition> successCallback, Action<string, string> failCallback)
        {
            manager.GetFriendPersonalBlueprint(friendUserId, blueprintId, successCallback, failCallback);
        }

        /// <summary>
        /// The id list is passed by reference, not copied, so the inner manager works on the
        /// caller's own List instance.
        /// </summary>
        public void GetBlueprints(List<string> blueprintsIds, Action<List<BlueprintDefinition>> callback, Action<string, string> failCallback)
        {
            manager.GetBlueprints(blueprintsIds, callback, failCallback);
        }

        public void GetPersonalBlueprints(List<string> blueprintsIds, Action<List<BlueprintDefinition>> callback, Action<string, string> failCallback)
        {
            manager.GetPersonalBlueprints(blueprintsIds, callback, failCallback);
        }

        public void GetRandomChallenge(Action<ChallengeDefinition> successCallback, Action<string, string> failCallback)
        {
            manager.GetRandomChallenge(successCallback, failCallback);
        }

        /// <summary>
        /// isRebuild is the last parameter here and is forwarded in the same last position.
        /// </summary>
        public void GetCustomChallenge(string modelId, Action<Validation> validationCallback, Action<ChallengeDefinition> successCallback, Action<string, string> failCallback, bool isRebuild)
        {
            manager.GetCustomChallenge(modelId, validationCallback, successCallback, failCallback, isRebuild);
        }

        public void GetGameplaySettings(Action<IGameplaySettings> successCallback, Action<string, string> failCallback)
        {
            manager.GetGameplaySettings(successCallback, failCallback);
        }

        /// <summary>
        /// One of the four checked commands. The extension object itself, not the inner result,
        /// goes to the check, since the inner success callback carries no data.
        /// </summary>
        public void ExtendChallengeTime(TimeExtension extension, Action<Validation> validationCallback, Action successCallback, Action<string, string> failCallback)
        {
            // The state is read before forwarding, so the check receives it as it stood when the
            // command was issued. Reading it inside the callback would give whatever CurrentState
            // holds when the inner manager reports success.
            CheckingState state = CheckStateManager.CurrentState;

            // Only the success callback is wrapped. validationCallback and failCallback go through
            // unchanged, so a rejected or failed extension triggers no check.
            manager.ExtendChallengeTime(
                extension,
                validationCallback,
                () => { CheckStateManager.Instance.CheckExtendChallengeTime(state, extension);
                    // The check runs first and the caller's callback second; if the check throws,
                    // the caller's callback is not reached. A null successCallback is allowed and
                    // only skips the second step.
                    if (successCallback != null) successCallback();
                },
                failCallback);
        }

        /// <summary>
        /// success, seconds and quit are forwarded as given. Only the effects list returned by the
        /// inner manager goes to the check, not these arguments.
        /// </summary>
        public void CompleteChallenge(bool success, int seconds, bool quit, Action<List<IEffect>> successCallback, Action<string, string> failCallback)
        {
            CheckingState state = CheckStateManager.CurrentState;
            // The lambda captures the local state variable, so the snapshot taken above is the one
            // checked, however late the inner manager calls back.
            manager.CompleteChallenge(success, seconds, quit, (List<IEffect> effects) =>
            {
                // The same List instance goes to the check and then to the caller, so a change
                // either one makes to it is visible to the other.
                CheckStateManager.Instance.CheckEffects(state, effects);

                if (successCallback != null)
                    successCallback(effects);

            }, failCallback);
        }

        public void ActivateIsland(string islandId, Action<Validation> validationCallback, Action successCallback, Action<string, string> failCallback)
        {
            manager.ActivateIsland(islandId, validationCallback, successCallback, failCallback);
        }

        public void ActivateStage(string stageId, Action<Validation> validationCallback, Action successCallback, Action<string, string> failCallback)
        {
            // Same pattern as ExtendChallengeTime: the state is captured before forwarding and
            // checked only on success.
            CheckingState state = CheckStateManager.CurrentState;

            manager.ActivateStage(stageId, validationCallback,
                () => { CheckStateManager.Instance.CheckActivateStage(state, stageId);
                        if (successCallback != null) successCallback();
                },
                failCallback);
        }

        /// <summary>
        /// Unlike CompleteChallenge, the caller receives the whole CompleteStageResponse, but the
        /// check gets only its Effects member plus the StageId read from completedData.
        /// </summary>
        public void CompleteStage(StageCompletedData completedData, Action<CompleteStageResponse> successCallback, Action<string, string> failCallback = null)
        {
            var state = CheckStateManager.CurrentState;

            // The parameter named effects is the full CompleteStageResponse; the caller gets it
            // unchanged after the check.
            manager.CompleteStage(completedData, (CompleteStageResponse effects) =>
            {
                // The arguments are state, then the response's Effects, then the stage id; a null
                // Effects member is passed on as is.
                CheckStateManager.Instance.CheckCompleteStage(state, effects.Effects, completedData.StageId);

                if (successCallback != null)
                    successCallback(effects);
            }, failCallback);
        }

        /// <summary>
        /// Although it takes a stage id, this call is forwarded without any CheckStateManager step.
        /// </summary>
        public void UpdateStageStats(string stageId, Action<StageStats> successCallback, Action<string, string> failCallback = null)
        {
            manager.UpdateStageStats(stageId, successCallback, failCallback);
        }

        public void SellModel(string modelId, Action<Validation> validationCallback, Action successCallback, Action<string, string> failCallback)
        {
            manager.SellModel(modelId, validationCallback, successCallback, failCallback);
        }

        public void RateModel(string modelId, Valuation valuation, Action successCallback, Action<string, string> failCallback)
        {
            manager.RateModel(modelId, valuation, successCallback, failCallback);
        }

        public void SetPreference(string key, string value, Action successCallback, Action<string, string> failCallback)
        {
            manager.SetPreference(key, value, successCallback, failCallback);
        }

        /// <summary>
        /// type and quantity are forwarded without any checking here. Any rule on their values is
        /// left to the inner manager.
        /// </summary>
        public void AddFunds(string type, int quantity, Action<Validation> validationCallback = null, Action successCallback = null, Action<string, string> failCallback = null)
        {
            manager.AddFunds(type, quantity, validationCallback, successCallback, failCallback);
        }

        /// <summary>
        /// This and DecreasePendentAds only forward; neither has a validation callback to pass on.
        /// </summary>
        public void AddPendentAd(Action successCallback = null, Action<string, string> failCallback = null)
        {
            manager.AddPendentAd(successCallback, failCallback);
        }

        public void DecreasePendentAds(Action successCallback = null, Action<string, string> failCallback = null)
        {
            manager.DecreasePendentAds(successCallback, failCallback);
        }

        public void GetUserModels(Action<Page<PersonalInventoryItem>> successCallback = null, Action<string, string> failCallback = null)
        {
            manager.GetUserModels(successCallback, failCallback);
        }

        /// <summary>
        /// String and string name the same System.String type, so this matches the interface
        /// signature.
        /// </summary>
        public void GetFreeModeRules(Action<List<IFreeModeRule>> successCallback, Action<String, string> failCallback)
        {
            manager.GetFreeModeRules(successCallback, failCallback);
        }

        /// <summary>
        /// The string given to successCallback comes from the inner manager untouched.
        /// </summary>
        public void SaveNewUserModel(BlueprintDefinition blueprint, Action<string> successCallback, Action<string, string> failCallback = null)
        {
            manager.SaveNewUserModel(blueprint, successCallback, failCallback);
        }

        public void RenameUserModel(string blueprintId, string displayName, Action<string> successCallback, Action<string, string> failCallback = null)
        {
            manager.RenameUserModel(blueprintId, displayName, successCallback, failCallback);
        }

        public void EditUserModel(BlueprintDefinition blueprint, Action<Validation> validationCallback = null, Action<string> successCallback = null, Action<string, string> failCallback = null)
        {
            manager.EditUserModel(blueprint, validationCallback, successCallback, failCallback);
        }

        public void RemoveUserModel(string blueprintId, Action<Validation> validationCallback = null, Action successCallback = null, Action<string, string> failCallback = null)
        {
            manager.RemoveUserModel(blueprintId, validationCallback, successCallback, failCallback);
        }

        public void RegisterFreeModeFirstAccess(Action successCallback = null, Action<string, string> failCallback = null)
        {
            manager.RegisterFreeModeFirstAccess(successCallback, failCallback);
        }

        public void ActivatePatch(string patchId, Action<Validation> validationCallback, Action successCallback = null, Action<string, string> failCallback = null)
        {
            manager.ActivatePatch(patchId, validationCallback, successCallback, failCallback);
        }

        public void ActivateLot(string lotId, Action<Validation> validationCallback, Action successCallback = null, Action<string, string> failCallback = null)
        {
            manager.ActivateLot(lotId, validationCallback, successCallback, failCallback);
        }

        public void StartSpot(string spotId, string modelId, ModelType modelType, Action<Validation> validationCallback, Action successCallback = null, Action<string, string> failCallback = null)
        {
            manager.StartSpot(spotId, modelId, modelType, validationCallback, successCallback, failCallback);
        }

        public void StopSpot(string spotId, Action<Validation> validationCallback, Action successCallback = null, Action<string, string> failCallback = null)
        {
            manager.StopSpot(spotId, validationCallback, successCallback, failCallback);
        }

        public void RegisterReplaceModelFirstTime(Action successCallback = null, Action<string, string> failCallback = null)
        {
            manager.RegisterReplaceModelFirstTime(successCallback, failCallback);
        }

        public void RegisterRemoveModelFirstTime(Action successCallback = null, Action<string, string> failCallback = null)
        {
            manager.RegisterRemoveModelFirstTime(successCallback, failCallback);
        }

        /// <summary>
        /// Unlike CompleteStage, this call is forwarded without capturing state or running a check,
        /// even for a count of many stages.
        /// </summary>
        public void CompleteManyStages(int manyStages, Action<Validation> validationCallback, Action successCallback = null, Action<string, string> failCallback = null)
        {
            manager.CompleteManyStages(manyStages, validationCallback, successCallback, failCallback);
        }

        public void RegisterTimeSkippedFirstTime(Action successCallback = null, Action<string, string> failCallback = null)
        {
            manager.RegisterTimeSkippedFirstTime(successCallback, failCallback);
        }

        /// <summary>
        /// The Credentials returned by the inner manager reach successCallback directly; nothing
        /// here stores them.
        /// </summary>
        public void ApplyPlayerPresets(string presetsId, Action<Credentials> successCallback = null, Action<string, string> failCallback = null)
        {
            manager.ApplyPlayerPresets(presetsId, successCallback, failCallback);
        }

        public void GetPlayerPresetsStatus(string presetsId,  Action<string> successCallback, Action<string, string> failCallback)
        {
            manager.GetPlayerPresetsStatus(presetsId, successCallback, failCallback);
        }

        public void GetUserCollections(Action<List<UserCollection>> successCallback, Action<string, string> failCallback = null)
        {
            manager.GetUserCollections(successCallback, failCallback);
        }

        public void ClaimCollection(string collectionId, Action<List<IEffect>> successCallback, Action<string, string> failCallback = null)
        {
            manager.ClaimCollection(collectionId, successCallback, failCallback);
        }

        public void ShareModel(string modelId, Action<List<IEffect>> successCallback, Action<string, string> failCallback = null)
        {
            manager.ShareModel(modelId, successCallback, failCallback);
        }

        public void SendSocialChallenge(SocialChallenge socialChallenge, Action<Validation> validationCallback, Action<List<IEffect>> successCallback = null, Action<string, string> failCallback = null)
        {
            manager.SendSocialChallenge(socialChallenge, validationCallback, successCallback, failCallback);
        }
        
        /// <summary>
        /// waitForResponse is forwarded as given. Its default of true applies only to calls made
        /// through this class's type.
        /// </summary>
        public void GetDailyRewardBoard(Action<DailyRewardBoard> successCallback, Action<string, string> failCallback = null, bool waitForResponse = true)
        {
            manager.GetDailyRewardBoard(successCallback, failCallback, waitForResponse);
        }
        
        /// <summary>
        /// There is no failure callback in this signature, so only the reward and successCallback
        /// are forwarded.
        /// </summary>
        public void ClaimDailyReward(DailyRewardDomain.DailyReward reward, Action<List<IEffect>> successCallback)
        {
            manager.ClaimDailyReward(reward, successCallback);
        }

        /// <summary>
        /// The global:: qualifier makes the name resolve from the root namespace rather than
        /// relative to Game.Api.
        /// </summary>
        public void ClaimPeriodicReward(Action<global::Game.PeriodicReward.Domain.PeriodicReward> successCallback, Action<string, string> failCallback = null)
        {
            manager.ClaimPeriodicReward(successCallback, failCallback);
        }

        /// <summary>
        /// The full qualification keeps this Void distinct from System.Void, since both namespaces
        /// are imported above.
        /// </summary>
        public void ActivateDailyReward(Action<Garvotor.Utils.Void> successCallback)
        {
            manager.ActivateDailyReward(successCallback);
        }

        /// <summary>
        /// PowerUp.Domain.PowerUp resolves to the same type as the PowerUpDomain.PowerUp alias used
        /// in the next two members.
        /// </summary>
        public void GetPowerUps(Action<List<PowerUp.Domain.PowerUp>> successCallback, Action<string, string> failCallback)
        {
            manager.GetPowerUps(successCallback, failCallback);
        }

        public void UsePowerUp(PowerUpDomain.PowerUp powerUp, Action<Validation> validationCallback, Action successCallback, Action<string, string> failCallback = null)
        {
            manager.UsePowerUp(powerUp, validationCallback, successCallback, failCallback);
        }

        /// <summary>
        /// quantity is forwarded without any range check here; validationCallback reports whatever
        /// the inner manager rejects.
        /// </summary>
        public void BuyPowerUp(PowerUpDomain.PowerUp powerUp, int quantity, Action<Validation> validationCallback, Action successCallback, Action<string, string> failCallback)
        {
            manager.BuyPowerUp(powerUp, quantity, validationCallback, successCallback, failCallback);
        }

    }
}
