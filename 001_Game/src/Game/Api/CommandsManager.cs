/*
 * Turns each game API request into a command object and runs it as a coroutine, so results come
 * back through callbacks, not return values. Every public method builds one command from its
 * arguments and passes it to the private Execute with optional validation, success and failure
 * callbacks. Execute starts ExecuteAndWait on the shared coroutine runner. ExecuteAndWait shows
 * the UI wait blocker while the command runs if the command asks to wait for a response, and hides
 * it afterwards. WrapVoidAction adapts a plain Action to the Void-typed success callback that such
 * commands take, and CommandVoid is a base for those commands that never blocks the UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Game.UserChallenges;
using Garvotor.Utils;
using Game.Api.Accounts;
using Game.Api.Ads;
using Game.Api.Base;
using Game.Api.Blueprints;
using Game.Api.Challenges;
using Game.Api.Cheats;
using Game.Api.Collections;
using Game.Api.Devices;
using Game.Api.Effects;
using Game.Api.FreeMode;
using Game.Api.Inventories;
using Game.Api.Models;
using Game.Api.Preferences;
using Game.Api.Profiles;
using Game.Api.Social;
using Game.Api.States;
using Game.Api.Worlds;
using Game.DailyReward.Action;
using Game.DailyReward.Domain;
using Game.Data.Challenge;
using Game.Data.Player.Inventory;
using Game.GameData;
using Game.Logic.FreeMode.FreeModeRules;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Logic.Gameplay.GameRules;
using Game.PeriodicReward.Domain;
using Game.PlayerData;
using Game.Pagination;
using Game.Social;
using Game.PowerUp.Domain;
using Game.Utils;
using Game.Api.DailyReward;
using Game.Api.PeriodicReward;
using Game.Api.PowerUps;
using Game.Data.Player.Collections;
using Void = Garvotor.Utils.Void;

namespace Game.Api
{
	/// <summary>
	/// Holds no fields of its own. The coroutine runner, UI manager and pending ads service all
	/// come from GameInstances, so those must be set before any method here is called. Each method
	/// returns at once, and its callbacks run later from the coroutine.
	/// </summary>
	public class CommandsManager : ICommandsManager
	{
		/// <summary>
		/// The validation, success and failure callbacks go to the command unchanged. On success
		/// the caller receives the Credentials produced by SignUpGuestCommand.
		/// </summary>
		public void SignUpGuest( Action<Validation> validationCallback, Action<Credentials> successCallback,
			Action<string, string> failCallback )
		{
			Execute( new SignUpGuestCommand(), validationCallback, successCallback, failCallback );
		}

		public void SignUpSocial( SocialCredentials socialCredentials, Action<Validation> validationCallback,
			Action<Credentials> successCallback, Action<string, string> failCallback )
		{
			Execute( new SignUpSocialCommand( socialCredentials ), validationCallback, successCallback, failCallback );
		}

		/// <summary>
		/// Only the success callback is forwarded; the validation and failure slots are passed as
		/// null. This method therefore gives its caller no way to observe a rejected or failed
		/// login.
		/// </summary>
		public void SocialLogin( SocialCredentials socialCredentials, Action successCallback = null )
		{
			Execute( new SocialLoginCommand( socialCredentials ), null,
				WrapVoidAction( successCallback ),
				null );
		}

		public void GetSocialChallenge( Action<List<SocialChallenge>> successCallback,
			Action<string, string> failCallback = null )
		{
			Execute( new GetSocialChallengesCommand(), null, successCallback, failCallback );
		}

		public void CompleteSocialChallenge( string challengeId, Action<List<IEffect>> successCallback,
			Action<string, string> failCallback = null )
		{
			Execute( new CompleteSocialChallengesCommand( challengeId ), null, successCallback, failCallback );
		}

		public void LinkSocial( SocialCredentials socialCredentials, Action<Validation> validationCallback,
			Action<Credentials> successCallback, Action<string, string> failCallback )
		{
			Execute( new LinkSocialCommand( socialCredentials ), validationCallback, successCallback, failCallback );
		}

		public void GetPlayerState( Action<PlayerState> successCallback, Action<string, string> failCallback = null )
		{
			Execute( new GetPlayerStateCommand(), null, successCallback, failCallback );
		}

		public void CreateProfile( string name, UserGender gender, int age, UserAvatar avatar,
			Action<Validation> validationCallback, Action successCallback, Action<string, string> failCallback )
		{
			// The void success callback is adapted by WrapVoidAction; a null callback stays null
			// rather than becoming an empty delegate.
			Execute( new CreateProfileCommand( name, gender, age, avatar ), validationCallback,
				WrapVoidAction( successCallback ), failCallback );
		}

		public void RegisterDevice( string deviceId, string notificationToken, Action successCallback,
			Action<string, string> failCallback )
		{
			Execute( new RegisterDeviceCommand( deviceId, notificationToken ), null, WrapVoidAction( successCallback ),
				failCallback );
		}

		public void GetBlueprint( string blueprintId, Action<BlueprintDefinition> successCallback,
			Action<string, string> failCallback )
		{
			Execute( new GetBlueprintCommand( blueprintId ), null, successCallback, failCallback );
		}

		public void GetPersonalBlueprint( string blueprintId, Action<BlueprintDefinition> successCallback,
			Action<string, string> failCallback )
		{
			Execute( new GetPersonalBlueprintCommand( blueprintId ), null, successCallback, failCallback );
		}

		public void GetFriendPersonalBlueprint( string friendUserId, string blueprintId,
			Action<BlueprintDefinition> successCallback, Action<string, string> failCallback )
		{
			// Both the friend's user id and the blueprint id go into one command; the other
			// blueprint getters take only blueprint ids.
			Execute( new GetFriendPersonalBlueprintCommand( friendUserId, blueprintId ), null, successCallback,
				failCallback );
		}

		public void GetBlueprints( List<string> blueprintsIds, Action<List<BlueprintDefinition>> successCallback,
			Action<string, string> failCallback )
		{
			Execute( new GetBlueprintsCommand( blueprintsIds ), null, successCallback, failCallback );
		}

		public void GetPersonalBlueprints( List<string> blueprintsIds, Action<List<BlueprintDefinition>> successCallback,
			Action<string, string> failCallback )
		{
			Execute( new GetPersonalBlueprintsCommand( blueprintsIds ), null, successCallback, failCallback );
		}

		public void GetRandomChallenge( Action<ChallengeDefinition> successCallback, Action<string, string> failCallback )
		{
			Execute( new GetRandomChallengeCommand(), null, successCallback, failCallback );
		}

		public void GetCustomChallenge( string modelId, Action<Validation> validationCallback,
			Action<ChallengeDefinition> successCallback, Action<string, string> failCallback, bool isRebuild )
		{
			// isRebuild comes last in this method's parameter list, after failCallback, but it
			// goes into the command's constructor next to modelId.
			Execute( new GetCustomChallengeCommand( modelId, isRebuild ), validationCallback, successCallback,
				failCallback );
		}

		public void GetGameplaySettings( Action<IGameplaySettings> successCallback, Action<string, string> failCallback )
		{
			Execute( new GetGameplaySettingsCommand(), null, successCallback, failCallback );
		}

		public void ExtendChallengeTime( TimeExtension extension, Action<Validation> validationCallback,
			Action successCallback, Action<string, string> failCallback )
		{
			Execute( new ExtendChallengeTimeCommand( extension ), validationCallback,
				WrapVoidAction( successCallback ), failCallback );
		}

		public void CompleteChallenge( bool success, int seconds, bool quit,
			Action<List<IEffect>> successCallback, Action<string, string> failCallback )
		{
			// success, seconds and quit are passed to the command as given. The caller's success
			// callback receives the resulting list of IEffect.
			Execute( new CompleteChallengeCommand( success, seconds, quit ), null, successCallback, failCallback );
		}

		public void ActivateIsland( string islandId, Action<Validation> validationCallback, Action successCallback,
			Action<string, string> failCallback )
		{
			Execute( new ActivateIslandCommand( islandId ), validationCallback, WrapVoidAction( successCallback ),
				failCallback );
		}

		public void ActivateStage( string stageId, Action<Validation> validationCallback, Action successCallback,
			Action<string, string> failCallback )
		{
			Execute( new ActivateStageCommand( stageId ), validationCallback, WrapVoidAction( successCallback ),
				failCallback );
		}

		public void CompleteStage( StageCompletedData completedData, Action<CompleteStageResponse> successCallback,
			Action<string, string> failCallback = null )
		{
			Execute( new CompleteStageCommand( completedData ), null, successCallback, failCallback );
		}

		public void UpdateStageStats( string stageId, Action<StageStats> successCallback,
			Action<string, string> failCallback )
		{
			Execute( new UpdateStageStatsCommand( stageId ), null, successCallback, failCallback );
		}

		public void SellModel( string modelId, Action<Validation> validationCallback, Action successCallback,
			Action<string, string> failCallback )
		{
			Execute( new SellModelCommand( modelId ), validationCallback, WrapVoidAction( successCallback ),
				failCallback );
		}

		public void RateModel( string modelId, Valuation valuation, Action successCallback,
			Action<string, string> failCallback )
		{
			Execute( new RateModelCommand( modelId, valuation ), null, WrapVoidAction( successCallback ),
				failCallback );
		}

		public void SetPreference( string key, string value, Action successCallback,
			Action<string, string> failCallback )
		{
			Execute( new SetPreferenceCommand( key, value ), null, WrapVoidAction( successCallback ), failCallback );
		}

		/// <summary>
		/// Every callback defaults to null, so a call with only type and quantity runs without any
		/// feedback to the caller.
		/// </summary>
		public void AddFunds( string type, int quantity, Action<Validation> validationCallback = null,
			Action successCallback = null,
			Action<string, string> failCallback = null )
		{
			Execute( new AddFundsCommand( type, quantity ), validationCallback, WrapVoidAction( successCallback ),
				failCallback );
		}

		public void AddPendentAd( Action successCallback = null, Action<string, string> failCallback = null )
		{
			// The pending ads service is read from GameInstances when this method runs and is
			// handed to the command, so the command works on whatever instance is current at that
			// moment.
			Execute( new AddPendentAdCommand( GameInstances.pendingAdsService ), null, WrapVoidAction( successCallback ),
				failCallback );
		}

		public void DecreasePendentAds( Action successCallback = null, Action<string, string> failCallback = null )
		{
			Execute( new DecreasePendentAdCommand( GameInstances.pendingAdsService ), null,
				WrapVoidAction( successCallback ),
				failCallback );
		}

		public void GetUserModels( Action<Page<PersonalInventoryItem>> successCallback = null,
			Action<string, string> failCallback = null )
		{
			Execute( new GetUserModelsCommand(), null, successCallback, failCallback );
		}

		public void GetFreeModeRules( Action<List<IFreeModeRule>> successCallback, Action<string, string> failCallback )
		{
			Execute( new GetFreeModeRulesCommand(), null, successCallback, failCallback );
		}

		public void SaveNewUserModel( BlueprintDefinition blueprint, Action<string> successCallback,
			Action<string, string> failCallback = null )
		{
			Execute( new SaveNewUserModelCommand( blueprint ), null, successCallback, failCallback );
		}

		public void RenameUserModel( string blueprintId, string displayName, Action<string> successCallback,
			Action<string, string> failCallback = null )
		{
			Execute( new RenameUserModelCommand( blueprintId, displayName ), null, successCallback, failCallback );
		}

		public void EditUserModel( BlueprintDefinition blueprint, Action<Validation> validationCallback = null,
			Action<string> successCallback = null, Action<string, string> failCallback = null )
		{
			// The success callback takes a string, so it goes through without WrapVoidAction;
			// every callback here defaults to null.
			Execute( new EditUserModelCommand( blueprint ), validationCallback, successCallback, failCallback );
		}

		public void RemoveUserModel( string blueprintId, Action<Validation> validationCallback = null,
			Action successCallback = null, Action<string, string> failCallback = null )
		{
			Execute( new RemoveUserModelCommand( blueprintId ), validationCallback, WrapVoidAction( successCallback ),
				failCallback );
		}

		public void RegisterFreeModeFirstAccess( Action successCallback = null,
			Action<string, string> failCallback = null )
		{
			Execute( new RegisterFreeModeFirstAccessCommand(), null, WrapVoidAction( successCallback ),
				failCallback );
		}

		public void ActivatePatch( string patchId, Action<Validation> validationCallback, Action successCallback = null,
			Action<string, string> failCallback = null )
		{
			Execute( new ActivatePatchCommand( patchId ), validationCallback, WrapVoidAction( successCallback ),
				failCallback );
		}

		public void ActivateLot( string lotId, Action<Validation> validationCallback, Action successCallback = null,
			Action<string, string> failCallback = null )
		{
			Execute( new ActivateLotCommand( lotId ), validationCallback, WrapVoidAction( successCallback ),
				failCallback );
		}

		public void StartSpot( string spotId, string modelId, ModelType modelType,
			Action<Validation> validationCallback, Action successCallback = null,
			Action<string, string> failCallback = null )
		{
			// All three identifiers go into one StartSpotCommand, whereas StopSpot below needs
			// only spotId.
			Execute( new StartSpotCommand( spotId, modelId, modelType ), validationCallback,
				WrapVoidAction( successCallback ),
				failCallback );
		}

		public void StopSpot( string spotId, Action<Validation> validationCallback, Action successCallback = null,
			Action<string, string> failCallback = null )
		{
			Execute( new StopSpotCommand( spotId ), validationCallback, WrapVoidAction( successCallback ), failCallback );
		}

		public void RegisterReplaceModelFirstTime( Action successCallback = null,
			Action<string, string> failCallback = null )
		{
			// RegisterReplaceModelFirstTime and the two methods after it take no data. Each only
			// sends its command and reports through its optional callbacks.
			Execute( new RegisterReplaceModelFirstTimeCommand(), null,
				WrapVoidAction( successCallback ), failCallback );
		}

		public void RegisterRemoveModelFirstTime( Action successCallback = null,
			Action<string, string> failCallback = null )
		{
			Execute( new RegisterRemoveModelFirstTimeCommand(), null,
				WrapVoidAction( successCallback ), failCallback );
		}

		public void RegisterTimeSkippedFirstTime( Action successCallback = null,
			Action<string, string> failCallback = null )
		{
			Execute( new RegisterTimeSkippedFirstTimeCommand(),
				null, WrapVoidAction( successCallback ), failCallback );
		}

		public void CompleteManyStages( int manyStages, Action<Validation> validationCallback,
			Action successCallback = null, Action<string, string> failCallback = null )
		{
			Execute( new CompleteManyStagesCommand( manyStages ), validationCallback, WrapVoidAction( successCallback ),
				failCallback );
		}

		public void ApplyPlayerPresets( string presetsId, Action<Credentials> successCallback = null,
			Action<string, string> failCallback = null )
		{
			// The command used here is PlayerPresetsCommand, and its success result is Credentials
			// rather than a void result.
			Execute( new PlayerPresetsCommand( presetsId ), null, successCallback, failCallback );
		}

		public void GetPlayerPresetsStatus( string presetsId, Action<string> successCallback,
			Action<string, string> failCallback )
		{
			Execute( new GetPlayerPresetsStatusCommand( presetsId ), null, successCallback, failCallback );
		}

		public void GetUserCollections( Action<List<UserCollection>> successCallback,
			Action<string, string> failCallback = null )
		{
			Execute( new GetUserCollectionsCommand(), null, successCallback, failCallback );
		}

		public void ClaimCollection( string collectionId, Action<List<IEffect>> successCallback,
			Action<string, string> failCallback = null )
		{
			// A no-op validation callback is passed instead of null, so the command gets a
			// non-null delegate that discards any Validation it reports. ShareModel below does the
			// same.
			Execute( new ClaimCollectionCommand( collectionId ), _ => { },
				successCallback, failCallback );
		}

		public void ShareModel( string modelId, Action<List<IEffect>> successCallback, Action<string, string> failCallback )
		{
			Execute( new ShareModelCommand( modelId ), _ => { }, successCallback, failCallback );
		}

		public void SendSocialChallenge( SocialChallenge socialChallenge, Action<Validation> validationCallback,
			Action<List<IEffect>> successCallback = null,
			Action<string, string> failCallback = null )
		{
			Execute( new SendSocialChallenge( socialChallenge ), validationCallback, successCallback, failCallback );
		}

		/// <summary>
		/// Virtual, like the other reward and power-up getters, so a subclass can replace how these
		/// requests are made. waitForResponse goes to the command's constructor. Whether the
		/// blocker appears still depends on the command's WaitForResponse, which ExecuteAndWait
		/// reads.
		/// </summary>
		public virtual void GetDailyRewardBoard( Action<DailyRewardBoard> successCallback,
			Action<string, string> failCallback = null, bool waitForResponse = true )
		{
			Execute( new GetDailyRewardCommand( waitForResponse ),
				null, successCallback, failCallback );
		}

		public virtual void ClaimDailyReward( Game.DailyReward.Domain.DailyReward reward,
			Action<List<IEffect>> successCallback )
		{
			// Only the reward's Day is sent, so reward is dereferenced at once and must not be
			// null. Callers of this method cannot supply a failure callback.
			Execute( new ClaimDailyRewardCommand( reward.Day ),
				null, successCallback );
		}

		public virtual void ClaimPeriodicReward( Action<Game.PeriodicReward.Domain.PeriodicReward> successCallback,
			Action<string, string> failCallback = null )
		{
			Execute( new ClaimPeriodicRewardCommand(),
				null, successCallback, failCallback );
		}
		
		public void ActivateDailyReward( Action<Void> successCallback )
		{
			// The success callback already takes Void, so it is passed through unwrapped. There is
			// no validation or failure callback.
			Execute( new ActivateDailyReward(),
				null, successCallback );
		}

		public virtual void GetPowerUps( Action<List<PowerUp.Domain.PowerUp>> successCallback,
			Action<string, string> failCallback )
		{
			Execute( new GetPowerUpsCommand(), null, successCallback, failCallback );
		}

		public void UsePowerUp( PowerUp.Domain.PowerUp powerUp, Action<Validation> validationCallback,
			Action successCallback, Action<string, string> failCallback = null )
		{
			Execute( new UsesPowerUpCommand( powerUp ), validationCallback,
				WrapVoidAction( successCallback ), failCallback );
		}

		public void BuyPowerUp( PowerUp.Domain.PowerUp powerUp, int quantity,
			Action<Validation> validationCallback, Action successCallback = null,
			Action<string, string> failCallback = null )
		{
			// quantity goes to BuyPowerUpCommand together with the PowerUp. Success has no
			// payload, so it is wrapped.
			Execute( new BuyPowerUpCommand( powerUp, quantity ),
				validationCallback, WrapVoidAction( successCallback ), failCallback );
		}

		/// <summary>
		/// Returns null for a null callback, so a missing callback stays missing instead of
		/// becoming a no-op. Otherwise it returns a lambda that ignores its Void argument and calls
		/// callback. The cast on null gives the conditional expression a type, because a lambda on
		/// its own has none.
		/// </summary>
		private static Action<Void> WrapVoidAction( Action callback )
		{
			return callback != null ? voidParam => { callback(); } : (Action<Void>)null;
		}

		/// <summary>
		/// Starts the coroutine and returns at once without exposing it, so a caller cannot wait on
		/// or stop the request through this method. The shared T ties the command's result type to
		/// the success callback's parameter type, so a mismatch fails to compile.
		/// </summary>
		private static void Execute<T>( Command<T> command, Action<Validation> validationCallback = null,
			Action<T> successCallback = null, Action<string, string> failCallback = null )
		{
			GameInstances.coroutineRunner.StartCoroutine(
				ExecuteAndWait( command, validationCallback, successCallback, failCallback ) );
		}

		private static IEnumerator ExecuteAndWait<T>( Command<T> command, Action<Validation> validationCallback = null,
			Action<T> successCallback = null, Action<string, string> failCallback = null )
		{
			// Read once into a local, so the blocker is hidden under the same condition it was
			// shown, even if WaitForResponse would return a different value later.
			var wait = command.WaitForResponse;

			if ( wait )
			{
				GameInstances.uiManager.ShowWaitBlocker();
			}

			// The command's Execute enumerator is wrapped in SafeEnumerator and started as its own
			// coroutine. Yielding that Coroutine suspends this one until the nested one ends, so
			// the hide below runs only after the command's enumerator has finished.
			yield return
				GameInstances.coroutineRunner.StartCoroutine( new SafeEnumerator( command.Execute( validationCallback,
					successCallback, failCallback ) ) );

			// This is reached only after the nested coroutine completes. If this coroutine is
			// stopped before then, the blocker stays on screen.
			if ( wait )
			{
				GameInstances.uiManager.HideWaitBlocker();
			}
		}
	}

	/// <summary>
	/// Base for commands whose result type is Void, the same type that WrapVoidAction produces
	/// callbacks for.
	/// </summary>
	public abstract class CommandVoid : Command<Void>
	{
		/// <summary>
		/// Always false, so ExecuteAndWait never shows the wait blocker for a subclass that keeps
		/// this override.
		/// </summary>
		public override bool WaitForResponse
		{
			get { return false; }
		}

		/// <summary>
		/// Ignores the response and returns null, so a Void success callback built on this mapping
		/// receives null. The lambdas from WrapVoidAction ignore that argument anyway.
		/// </summary>
		protected override Void MapResponse( SimpleJSON.JSONNode response )
		{
			return null;
		}
	}
}
