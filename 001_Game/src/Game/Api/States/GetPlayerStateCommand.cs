/*
 * Fetches the player's full state from the server and turns the JSON into one PlayerState, which
 * PostProcess then hands to the player facade. A custom handler resets TimeHelper each time a
 * response is handled. Mapping also updates the global server time whenever the response carries a
 * parsable "serverTime". Every part of the player model is built from its own sub-node of the
 * response, with the level, experience and campaign values read inline.
 */
using System;
using Garvotor.Utils;
using Game.Api.Effects;
using Game.Data.Player;
using Game.Data.Player.Base;
using Game.Facades;
using Game.GameData;
using Game.PlayerData;
using Game.Utils;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.States
{
    public class GetPlayerStateCommand : Command<PlayerState>
    {
        public GetPlayerStateCommand()
        {
        }

        public override bool WaitForResponse
        {
            get { return false; }
        }

        public override IHttpRequest CreateRequest()
        {
            string endpoint = GetUrl("users/{userId}/state");
            IHttpRequest request = HttpRequestFactory.Get(endpoint);
            return request;
        }

        /// <summary>
        /// Swaps in GetPlayerStateHandler so that TimeHelper is reset on each response this command
        /// handles.
        /// </summary>
        protected override IRequestHandler<JSONNode> GetRequestHandler()
        {
            return new GetPlayerStateHandler(this);
        }

        protected override PlayerState MapResponse(JSONNode response)
        {
            // The server time arrives as a string. An empty or non-numeric value leaves
            // TimeHelper.ServerTime unchanged instead of throwing.
            var serverTime = (string) response["serverTime"];
            long serverTimeValue;
            if (!string.IsNullOrEmpty(serverTime) && long.TryParse(serverTime, out serverTimeValue))
            {
                TimeHelper.ServerTime = TimeHelper.GetDateTime(serverTimeValue);
            }

            PlayerProfile profile = new PlayerProfile(response["profile"]);
            PlayerWallet wallet = new PlayerWallet(response["vault"]);
            PlayerMap map = new PlayerMap(response["world"]);
            PlayerBase playerBase = new PlayerBase(response["base"], null);
            PlayerInventory inventory = new PlayerInventory(response["inventory"]);
            RandomChallengeDefinition challenge =
                new RandomChallengeDefinition(response["challenge"], false);
            // Level and experience come from nested nodes: "level.value" is the level, and
            // "level.experience.current" and "level.experience.max" are the current and maximum XP
            // for that level.
            int userLevel = response["level"]["value"].AsInt;
            int xp = response["level"]["experience"]["current"].AsInt;
            int levelMaxXp = response["level"]["experience"]["max"].AsInt;
            PlayerStats playerStats = new PlayerStats(response["stats"]);
            PlayerPreferences playerReferences =
                new PlayerPreferences(response["preferences"]);
            string campaignTag = response["campaignTag"];
            // The legacy flag is copied out of the stats, so PlayerState exposes it both directly
            // and through Stats.
            bool isLegacyUser = playerStats.IsLegacyUser;

            DateTime nextPeriodicRewardClaimDate = GetNextPeriodicRewardClaimDate(response);

            return new PlayerState(profile, wallet, map, playerBase, inventory, challenge, xp, userLevel,
                levelMaxXp, playerStats, playerReferences, campaignTag, isLegacyUser, nextPeriodicRewardClaimDate);
        }

        /// <summary>
        /// The value is read as milliseconds and converted with TimeHelper.GetDateTime. A value of
        /// 0 maps to DateTime.Now, which makes the reward claimable at once, not dated at the
        /// epoch.
        /// </summary>
        private DateTime GetNextPeriodicRewardClaimDate(JSONNode response)
        {
            var dateAsMiliseconds = response["next_periodic_reward"].AsLong;
            return dateAsMiliseconds != 0 ? TimeHelper.GetDateTime(dateAsMiliseconds) : DateTime.Now;
        }

        protected override void PostProcess(PlayerState data)
        {
            playerFacade.InitializePlayerState(data);
        }
    }
}
