/*
 * Player-wide singleton that extends PlayerModel with locally stored login credentials and change
 * notifications. It is created on first access to Instance, and both construction and Restart
 * reload the user id and token from GameInstances.storage. SignUp writes new credentials back to
 * that storage. InitializePlayerState copies gameplay mechanic and tweak definitions from the
 * mechanics service, then replays XPChanged and RandomChallengeReceived for listeners already
 * attached. Other components subscribe to its events to learn of XP changes, a new random
 * challenge and a confirmed initialized state.
 */
using System;
using System.Collections.Generic;
using Game.Api.States;
using Game.Data.Player.Collections;
using Game.GameData;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Social;
using Game.Utils;
using Garvotor.Tasks;

namespace Game.PlayerData
{
    public class Player : PlayerModel
    {
        private const string UserIdKey = "PLAYER_USER_ID";
        private const string UserTokenKey = "PLAYER_USER_TOKEN";

        private static Player instance;

        public delegate void XPChangedEventHandler();

        public event XPChangedEventHandler XPChanged;
        public event EventHandler<EventArgs> PlayerInitialized;
        public event EventHandler<EventArgs> RandomChallengeReceived;

        public static Player Instance
        {
            // Built on first access; later reads reuse the same object.
            get { return instance ?? (instance = new Player()); }
        }

        private Player()
        {
            LoadCredentials();
        }

        /// <summary>
        /// Declared with new, so the event fires only when the value is set through a Player
        /// reference; setting it through a PlayerModel reference skips the notification. Assigning
        /// null raises nothing.
        /// </summary>
        public new ChallengeDefinition NextRandomChallenge
        {
            get { return base.NextRandomChallenge; }
            set
            {
                base.NextRandomChallenge = value;
                if (value != null && RandomChallengeReceived != null)
                    RandomChallengeReceived(this, EventArgs.Empty);
            }
        }

        public override void SignUp(string uId, string uTkn, SocialNetwork socialNetwork)
        {
            // Evaluated before base.SignUp so the comparison uses the UserId held before this
            // sign-up.
            IsFirstLogin = UserId != uId;
            base.SignUp(uId, uTkn, socialNetwork);
            AddSocialNetwork(socialNetwork);
            GameInstances.storage.SetString(UserIdKey, uId);
            GameInstances.storage.SetString(UserTokenKey, uTkn);
            GameInstances.storage.Save();
        }

        public override void InitializePlayerState(PlayerState playerState)
        {
            base.InitializePlayerState(playerState);
            var gameplaySettings = GameInstances.GameplayMechanicsService;
            // A null definition list from the service becomes an empty list, so these lists are
            // never null after initialization.
            GameplayMechanicsDefinitions = new List<IGameplayMechanicDefinition>(gameplaySettings.MechanicDefinitions ?? new List<IGameplayMechanicDefinition>());
            GameplayTweakDefinitions = new List<IGameplayTweakDefinition>(gameplaySettings.TweaksDefinitions ?? new List<IGameplayTweakDefinition>());
            // Raised after the new state is in place so listeners read current values.
            if (XPChanged != null)
                XPChanged();
            if (NextRandomChallenge != null && RandomChallengeReceived != null)
                RandomChallengeReceived(this, EventArgs.Empty);
        }

        public void CheckPlayerState()
        {
            if (!IsInitialized)
            {
                UnityEngine.Debug.LogError("Player state not initialized");
                return;
            }
            if (PlayerInitialized != null)
                PlayerInitialized(this, EventArgs.Empty);
        }

        public override void UpdateXP(int level, int xp, int maxXp)
        {
            base.UpdateXP(level, xp, maxXp);
            if (XPChanged != null)
                XPChanged();
        }

        protected override void LevelUp()
        {
            // Replaces the base behaviour entirely by running the task configured under "LevelUp".
            TaskConfiguredManager.Instance.Execute("LevelUp");
        }

        public override void Restart()
        {
            base.Restart();
            // Reloads the stored credentials after the base reset.
            LoadCredentials();
        }

        public UserCollection GetCollectionById(string collectionId)
        {
            return Collections == null ? null : Collections.GetById(collectionId);
        }

        private void LoadCredentials()
        {
            var userId = GameInstances.storage.GetString(UserIdKey, string.Empty);
            var userToken = GameInstances.storage.GetString(UserTokenKey, string.Empty);
            // Both values must be present; otherwise the current UserId and UserToken are left as
            // they were.
            if (!string.IsNullOrEmpty(userId) && !string.IsNullOrEmpty(userToken))
            {
                UserId = userId;
                UserToken = userToken;
            }
        }
    }
}
