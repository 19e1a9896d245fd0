/*
 * Immutable-style snapshot of everything the player-state endpoint returns: profile, wallet, map,
 * base, inventory, current challenge, level and XP, stats, preferences, campaign tag, legacy flag
 * and next periodic reward date. GetPlayerStateCommand builds it in one constructor call and
 * passes it to the player facade. Every value has a private setter except
 * NextPeriodicRewardClaimDate, which is a public field and can be changed after construction.
 */
using System;
using Game.Data.Player;
using Game.Data.Player.Base;
using Game.GameData;
using Game.PlayerData;

namespace Game.Api.States
{
    public class PlayerState
    {
        /// <summary>
        /// This is the only member that is a writable public field. Outside code can move the
        /// reward date without building a new state.
        /// </summary>
        public DateTime NextPeriodicRewardClaimDate;

        /// <summary>
        /// The argument order here differs from the property order. For example, xp comes before
        /// userLevel, so callers must pass them positionally in that order.
        /// </summary>
        public PlayerState(PlayerProfile profile, PlayerWallet wallet, PlayerMap map, PlayerBase playerBase,
            PlayerInventory inventory, ChallengeDefinition challenge,
            int xp, int userLevel, int levelMaxXp, PlayerStats stats, PlayerPreferences preferences, string campaignTag,
            bool isLegacyUser, DateTime nextPeriodicRewardClaimDate)
        {
            Profile = profile;
            Wallet = wallet;
            Map = map;
            Base = playerBase;
            Inventory = inventory;
            Challenge = challenge;
            XP = xp;
            UserLevel = userLevel;
            LevelMaxXP = levelMaxXp;
            Stats = stats;
            Preferences = preferences;
            CampaignTag = campaignTag;
            IsLegacyUser = isLegacyUser;
            NextPeriodicRewardClaimDate = nextPeriodicRewardClaimDate;
        }

        public PlayerProfile Profile { get; private set; }
        
        public PlayerWallet Wallet { get; private set; }
        
        public PlayerMap Map { get; private set; }

        public PlayerBase Base { get; private set; }
        
        public PlayerInventory Inventory { get; private set; }
        
        /// <summary>
        /// The type is the base ChallengeDefinition, so it can hold the RandomChallengeDefinition
        /// that the state command builds.
        /// </summary>
        public ChallengeDefinition Challenge { get; private set; }
        
        public int XP { get; private set; }
        
        public int UserLevel { get; private set; }
        
        public int LevelMaxXP { get; private set; }
        
        public PlayerStats Stats { get; private set; }
        public PlayerPreferences Preferences { get; private set; }
        public string CampaignTag { get; private set; }
        public bool IsLegacyUser { get; private set;  }
    }
}
