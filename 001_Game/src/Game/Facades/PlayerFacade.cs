/*
 * Exposes the shared player singleton's state and events to the rest of the game, mostly through
 * thin pass-through methods on the Player captured when the facade is created. Most members read
 * from or forward to that player, its stats, preferences, profile and social networks. A few
 * derive an answer instead: tutorial status comes from the map facade, the segment can be
 * overridden in debug builds, and account age is measured against server time. Listener methods
 * attach handlers directly to the player's events, and those handlers stay attached until the
 * matching removal method is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Garvotor.TaskTriggers;
using Game.Api.States;
using Game.Data.Player;
using Game.Data.Player.Collections;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Notifications;
using Game.PlayerData;
using Game.Settings;
using Game.Social;
using static Game.Social.SocialService;
using Game.Utils;
using UnityEngine;

namespace Game.Facades
{
    public class PlayerFacade : AbstractFacade<PlayerFacade>
    {
        private const string FirstNoTutorialStage = "volcano-stage1";
        /// <summary>
        /// The Player instance is read once, when the facade is built. Later calls use this
        /// reference, while the collection methods below read Player.Instance again.
        /// </summary>
        private Player player = Player.Instance;
        private TriggersFacade TriggersFacade = AbstractFacade<TriggersFacade>.Instance;

        public void InitializePlayerState(PlayerState data)
        {
            this.player.InitializePlayerState(data);
        }

        public Player GetPlayer()
        {
            return this.player;
        }

        public string GetUserId()
        {
            return this.player.UserId;
        }

        public string GetUserToken()
        {
            return this.player.UserToken;
        }

        public PlayerProfile GetProfile()
        {
            return this.player.UserProfile;
        }

        public int GetUserXp()
        {
            return this.player.UserXP;
        }

        public int GetUserLevel()
        {
            return this.player.UserLevel;
        }

        public PlayerStats GetStats()
        {
            return this.player.Stats;
        }

        public bool IsSignedUp()
        {
            return this.player.IsSignedUp();
        }

        public void SignUp(string uId, string uTkn, SocialNetwork socialNetwork)
        {
            this.player.SignUp(uId, uTkn, socialNetwork);
        }

        public void CheckPlayerState()
        {
            this.player.CheckPlayerState();
        }

        /// <summary>
        /// True whenever a challenge definition is stored. RemoveNextRandomChallenge clears it by
        /// storing null, which turns this false.
        /// </summary>
        public bool RandomChallengeAvailable()
        {
            return this.player.NextRandomChallenge != null;
        }

        public void SetNextRandomChallenge(ChallengeDefinition challengeDefinition)
        {
            this.player.NextRandomChallenge = challengeDefinition;
        }

        public ChallengeDefinition GetRandomChallenge()
        {
            return this.player.NextRandomChallenge;
        }

        public void RemoveNextRandomChallenge()
        {
            this.SetNextRandomChallenge(null);
        }

        public void UpdateXP(int userLevel, int xp, int levelMaxXp)
        {
            this.player.UpdateXP(userLevel, xp, levelMaxXp);
        }

        /// <summary>
        /// The profile is null-checked first, so a player with no profile object counts as not set
        /// instead of throwing.
        /// </summary>
        public bool HasSetProfile()
        {
            return this.player.UserProfile != null && this.player.UserProfile.IsSet();
        }

        public void IncrementProfitablePurchases()
        {
            this.GetStats().IncrementProfitablePurchases();
        }

        public PlayerPreferences GetPreferences()
        {
            return this.player.Preferences;
        }

        public void SetPreference(string key, string value)
        {
            this.player.Preferences.Set(key, value);
        }

        public void IncrementPurchases()
        {
            this.GetStats().IncrementPurchases();
        }

        /// <summary>
        /// True only while the purchase count is exactly 1. It reads as a first purchase after
        /// IncrementPurchases has counted it, and is false again from the second purchase on.
        /// </summary>
        public bool IsFirstPurchase()
        {
            return this.GetStats().PurchasesCount == 1;
        }

        /// <summary>
        /// Judged from the map: the player counts as in the tutorial while the furthest island
        /// reached has index 1.
        /// </summary>
        public bool IsPlayerInTutorial()
        {
            return AbstractFacade<MapFacade>.Instance.GetMaxIslandReachedIndex() == 1;
        }

        /// <summary>
        /// Tutorial completion is treated as the same thing as having a set profile, as checked by
        /// HasSetProfile.
        /// </summary>
        public bool HasCompletedTutorial()
        {
            return AbstractFacade<PlayerFacade>.Instance.HasSetProfile();
        }

        public string GetSegment()
        {
            string segment = this.player.Segment;
            // In debug builds, a non-null local "controlGroup" property replaces the server
            // segment. Release builds always use the player's value.
            segment = Debug.isDebugBuild && LocalProperties.GetString("controlGroup") != null ? LocalProperties.GetString("controlGroup") : segment;
            // A missing segment becomes "none", so callers never receive null.
            return segment ?? "none";
        }

        public void IncrementPersonalModelsCount()
        {
            this.GetStats().IncrementPersonalModelsCount();
        }

        public void DecrementPersonalModelsCount()
        {
            this.GetStats().DecrementPersonalModelsCount();
        }

        public void AddXPChangedListener(Player.XPChangedEventHandler onUserXpChanged)
        {
            this.player.XPChanged += onUserXpChanged;
        }

        public void RemoveXPChangedListener(Player.XPChangedEventHandler onUserXpChanged)
        {
            this.player.XPChanged -= onUserXpChanged;
        }

        /// <summary>
        /// Subscribes on the profile object present at call time, so UserProfile must be non-null.
        /// The handler stays on that object even if the player later holds a different profile.
        /// </summary>
        public void AddUserProfileChangedListener(PlayerProfile.ChangedEventHandler onUserProfileChanged)
        {
            this.player.UserProfile.Changed += onUserProfileChanged;
        }

        public void RemoveUserProfileChangedListener(PlayerProfile.ChangedEventHandler onUserProfileChanged)
        {
            this.player.UserProfile.Changed -= onUserProfileChanged;
        }

        public int GetLevelMaxXp()
        {
            return this.player.LevelMaxXp;
        }

        public float GetUserLevelPercent()
        {
            return this.player.UserLevelPercent;
        }

        public bool IsFirstLogin()
        {
            return this.player.IsFirstLogin;
        }

        public void ClearAll()
        {
            this.player.ClearAll();
        }

        public string GetCampaignTag()
        {
            return this.player.CampaignTag;
        }

        public List<SocialNetwork> GetSocialNetworks()
        {
            return this.player.SocialNetworks;
        }

        public SocialNetwork GetMainSocialNetworkById(string id)
        {
            // Returns null when no network has the given id.
            return this.player.SocialNetworks.FirstOrDefault(network => network.Id == id);
        }

        public string GetMainSocialNetwork()
        {
            // Only Game Center or Play Games can count as the main network. The first of them in
            // list order wins, and "no" is returned when neither is present.
            SocialNetwork socialNetwork = this.player.SocialNetworks.FirstOrDefault(network => network == SocialNetwork.GameCenter || network == SocialNetwork.PlayGames);
            return socialNetwork == null ? "no" : socialNetwork.Alias;
        }

        public void AddPlayerInitializedListener(EventHandler<EventArgs> onPlayerInitialized)
        {
            this.player.PlayerInitialized += onPlayerInitialized;
        }

        public List<IGameplayMechanicDefinition> GetGameModeDefinitions()
        {
            return this.player.GameplayMechanicsDefinitions;
        }

        public bool IsFirstHypercubePlayed()
        {
            // True for zero or one random wins, so it is also true before any win.
            return this.player.Stats.WonRandomCount <= 1;
        }

        public bool IsLegacyUser()
        {
            return this.player.IsLegacyUser;
        }

        public int GetDaysSinceJoin()
        {
            // Whole days between the account creation date and server time, truncated by the int
            // cast: 2 days and 20 hours gives 2.
            return (int)(TimeHelper.ServerTime - this.player.Stats.CreationDate).TotalDays;
        }

        public void AddCollectionsInitializedListener(EventHandler<EventArgs> onCollectionsInitialized)
        {
            this.player.Collections.CollectionsInitialized += onCollectionsInitialized;
        }

        public int GetCompletedCollectionsCount()
        {
            return Player.Instance.Collections.GetCompletedCount();
        }

        public int GetStartedCollectionsCount()
        {
            return Player.Instance.Collections.GetStartedCount();
        }

        public int GetCollectibleModelsCount()
        {
            return Player.Instance.Collections.GetCollectibleModelsCount();
        }

        public PlayerCollections GetCollections()
        {
            return Player.Instance.Collections;
        }

    }
}
