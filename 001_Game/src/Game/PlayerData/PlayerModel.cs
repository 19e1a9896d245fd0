/*
 * Holds the signed-in player's account identity, progression, social data and the sub-models for
 * profile, wallet, inventory, map, base, stats and preferences. InitializePlayerState fills it
 * from a PlayerState and sets IsInitialized, and ClearAll or Restart reset it for sign-out. On the
 * first initialization the sub-models are adopted by reference from the state. Later calls copy
 * into those same instances, so code that already holds them keeps seeing current data.
 * Collections and PlayerUserChallenges are instead recreated on every initialization.
 */
using System.Collections.Generic;
using System.Linq;

using Garvotor.Game.UserChallenges;

using Game.Api.States;
using Game.GameData;

using Game.Data.Player;
using Game.Data.Player.Base;
using Game.Data.Player.Collections;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Social;

namespace Game.PlayerData
{
    public class PlayerModel
    {
        public ChallengeDefinition NextRandomChallenge;
        List<SocialFriend> SocialFriends;

        public bool IsFirstLogin { get; protected set; }
        public string UserId { get; protected set; }
        public string UserToken { get; protected set; }
        public List<IGameplayMechanicDefinition> GameplayMechanicsDefinitions { get; protected set; }
        public List<IGameplayTweakDefinition> GameplayTweakDefinitions { get; protected set; }

        public bool IsLegacyUser { get; private set; }
        public bool IsInitialized { get; private set; }
        public int UserXP { get; private set; }
        public int LevelMaxXp { get; private set; }
        public int UserLevel { get; private set; }

        public PlayerProfile UserProfile { get; private set; }
        public PlayerInventory Inventory { get; private set; }
        public PlayerCollections Collections { get; private set; }
        public PlayerMap Map { get; private set; }
        public PlayerBase Base { get; private set; }
        public PlayerWallet Wallet { get; private set; }
        public PlayerStats Stats { get; private set; }
        public PlayerPreferences Preferences { get; private set; }

        public PlayerUserChallenges PlayerUserChallenges { get; private set; }

        public float UserLevelPercent
        {
            // LevelMaxXp is 0 before initialization and after ClearAll, which makes this 0/0 =
            // NaN. With XP 50 and max 200 it gives 0.25.
            get { return (float)UserXP / (float)LevelMaxXp; }
        }

        public string CampaignTag { get; private set; }
        public string Segment { get; private set; }
        public List<SocialNetwork> SocialNetworks { get; private set; }
        public System.DateTime PeriodicRewardNextClaimDate { get; set; }

        public PlayerModel()
        {
            UserToken = string.Empty;
            UserId = string.Empty;
            IsFirstLogin = false;
            IsInitialized = false;
            SocialNetworks = new List<SocialNetwork>();
        }

        public bool IsSignedUp()
        {
            // Only a comparison with string.Empty is made, so a null id or token counts as set.
            return (UserId != string.Empty) && (UserToken != string.Empty);
        }

        public virtual void SignUp(string uId, string uTkn, SocialNetwork socialNetwork)
        {
            UserId = uId;
            UserToken = uTkn;
            SocialNetworks = new List<SocialNetwork>();
        }

        public virtual void InitializePlayerState(PlayerState playerState)
        {
            // The null checks separate the first call, which adopts the state's objects, from
            // later calls, which copy into the existing objects so their references stay valid.
            if (UserProfile == null)
                UserProfile = playerState.Profile;
            else
                UserProfile.CopyDataFrom(playerState.Profile);

            if (Wallet == null)
                Wallet = playerState.Wallet;
            else
                Wallet.CopyDataFrom(playerState.Wallet);

            if (Inventory == null)
                Inventory = playerState.Inventory;
            else
                Inventory.CopyDataFrom(playerState.Inventory);

            if (Map == null)
                Map = playerState.Map;
            else
                Map.CopyDataFrom(playerState.Map);

            if (Base == null)
                Base = playerState.Base;
            else
                Base.CopyDataFrom(playerState.Base);

            if (Stats == null)
                Stats = playerState.Stats;
            else
                Stats.CopyDataFrom(playerState.Stats);

            if (Preferences == null)
                Preferences = playerState.Preferences;
            else
                Preferences.CopyDataFrom(playerState.Preferences);

            // Unlike the sub-models above, a new collections object replaces the previous one, so
            // any reference to the old one goes stale.
            Collections = new PlayerCollections();
            UserXP = playerState.XP;
            UserLevel = playerState.UserLevel;
            LevelMaxXp = playerState.LevelMaxXP;

            CampaignTag = playerState.CampaignTag;
            // The segment is derived from the campaign tag and is recomputed on each
            // initialization.
            Segment = ParseSegment(CampaignTag);

            IsLegacyUser = playerState.IsLegacyUser;

            PlayerUserChallenges = new PlayerUserChallenges();
            NextRandomChallenge = playerState.Challenge;

            IsInitialized = true;
            PeriodicRewardNextClaimDate = playerState.NextPeriodicRewardClaimDate;
        }

        public virtual void UpdateXP(int level, int xp, int maxXp)
        {
            // LevelUp runs before the fields are updated, so an override still sees the old level
            // and XP. It runs once however many levels were gained.
            if (UserLevel < level)
                LevelUp();

            UserLevel = level;
            UserXP = xp;
            LevelMaxXp = maxXp;
        }

        string ParseSegment(string tag)
        {
            if (tag == null)
                return null;
            // The split makes at most three parts, and the last one is kept whole. "a-b-c-d" gives
            // "c-d", "a-b" gives "b", and a tag with no dash is returned unchanged.
            var parts = tag.Split(new char[] { '-' }, 3);
            return parts[parts.Length - 1];
        }

        protected virtual void LevelUp() { }

        public virtual void Restart()
        {
            ClearAll();
        }

        public void ClearAll()
        {
            UserId = string.Empty;
            UserToken = string.Empty;
            // Preferences are reset with Clear, while the other sub-models use ClearAll. The
            // instances are kept, so a later InitializePlayerState copies into them.
            SocialNetworks = new List<SocialNetwork>();
            if (UserProfile != null)
                UserProfile.ClearAll();
            if (Wallet != null)
                Wallet.ClearAll();
            if (Inventory != null)
                Inventory.ClearAll();
            if (Map != null)
                Map.ClearAll();
            if (Base != null)
                Base.ClearAll();
            if (Collections != null)
                Collections.ClearAll();
            UserXP = 0;
            UserLevel = 0;
            LevelMaxXp = 0;
            if (Stats != null)
                Stats.ClearAll();
            if (Preferences != null)
                Preferences.Clear();
            CampaignTag = null;
            Segment = null;

            NextRandomChallenge = null;
            GameplayMechanicsDefinitions = null;
            GameplayTweakDefinitions = null;
            IsInitialized = false;
            // The next claim date is reset to the current local time rather than to a default
            // date.
            PeriodicRewardNextClaimDate = System.DateTime.Now;
        }

        public List<SocialFriend> UpdateSocialFriendsPartial(List<SocialFriend> socialFriends)
        {
            // Union keeps the existing friends first and adds incoming ones the comparer does not
            // match. On a match the stored entry wins, and repeats within either list are dropped.
            SocialFriends = (SocialFriends ?? new List<SocialFriend>()).Union(socialFriends, new SocialFriendComparer()).ToList();
            return SocialFriends;
        }

        public void AddSocialNetwork(SocialNetwork socialNetwork)
        {
            if (socialNetwork != null)
            {
                // Any network with the same Id is removed first, so each Id appears once and the
                // newest entry ends up at the end of the list.
                SocialNetworks.RemoveAll(network => network.Id == socialNetwork.Id);
                SocialNetworks.Add(socialNetwork);
            }
        }
    }
}
