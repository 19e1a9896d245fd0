/*
 * Fetches the player's daily reward board over HTTP and turns the JSON reply into domain objects.
 * CreateRequest builds a GET on the user's dailyreward path. MapResponse reads the collection id
 * and passes the rewards array to MakeRewards, which calls MakeReward for each entry; MakeReward
 * in turn uses MakeStatus and MakePrizes, and MakePrizes calls MakePrize. Status and prize kinds
 * are picked by a string id, and an unknown id throws, so one bad entry fails the whole board.
 * Dates arrive as long values and are converted through clock, which each reward also receives.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.DailyReward.Domain.prize;
using Assets.Scripts.Game.DailyReward.Domain.status;
using Game.Api;
using Game.DailyReward.Action;
using Game.DailyReward.Domain;
using Game.GameData;
using Game.Utils.Http;
using SimpleJSON;
using DailyRewardDomain = Game.DailyReward.Domain;

namespace Game.Api.DailyReward
{
    public class GetDailyRewardCommand : Command<DailyRewardBoard>
    {
        /// <summary>
        /// Only stores the flag in waitForResponse; neither the request built here nor the mapping
        /// reads it.
        /// </summary>
        public GetDailyRewardCommand(bool waitForResponse)
        {
            this.waitForResponse = waitForResponse;
        }

        public override IHttpRequest CreateRequest()
        {
            // The path keeps the {userId} token and hands it to GetUrl as written.
            var url = GetUrl("users/{userId}/dailyreward");
            return HttpRequestFactory.Get(url);
        }
        protected override DailyRewardBoard MapResponse(JSONNode response)
        {
            // Rewards are built first, then the collection id is read; both go into the board
            // unchanged.
            var rewards = MakeRewards(response);
            var collectionId = response["collectionId"].Value;
            return new DailyRewardBoard(collectionId, rewards);
        }

        private List<DailyRewardDomain.DailyReward> MakeRewards(JSONNode response)
        {
            var rewardsArray = response["rewards"].AsArray;
            var rewards = new List<DailyRewardDomain.DailyReward>();
            // SimpleJSON's AsArray gives null when rewards is absent or not an array, so such a
            // reply maps to a board with an empty reward list instead of failing.
            if (rewardsArray != null)
            {
                for (var i = 0; i < rewardsArray.Count; i++)
                {
                    // The list keeps the order of the JSON array; the day inside each entry is not
                    // used to sort it.
                    var reward = MakeReward(rewardsArray[i]);
                    rewards.Add(reward);
                }
            }

            return rewards;
        }

        private DailyRewardDomain.DailyReward MakeReward(JSONNode node)
        {
            var day = node["day"].AsInt;
            var status = MakeStatus(node["status"]);
            var prizes = MakePrizes(node["prizes"].AsArray);
            // Besides its day, prizes and status, each reward gets the same clock used for the
            // status dates.
            return new DailyRewardDomain.DailyReward(day, prizes, status, clock);
        }

        private DailyRewardStatus MakeStatus(JSONNode jsonNode)
        {
            // id stays a JSONNode and is cast to string for the switch, so a missing status or id
            // matches no case and reaches the default throw.
            var id = jsonNode["id"];
            var properties = jsonNode["properties"].AsObject;
            switch ((string)id)
            {
                // A locked reward has no date, so properties is not read on this path.
                case "LOCKED":
                    return new LockedDailyReward();
                case "UNLOCKED":
                {
                    // readyDate is a long that clock turns into a date; UNLOCKED reads only this
                    // key.
                    var longDate = properties["readyDate"].AsLong;
                    var date = clock.GetDateTime(longDate);
                    return new UnlockedDailyReward(date);
                }
                case "CLAIMED":
                {
                    // CLAIMED reads only claimedDate, converted the same way as readyDate.
                    var longDate = properties["claimedDate"].AsLong;
                    var date = clock.GetDateTime(longDate);
                    return new ClaimedDailyReward(date);
                }
                default:
                    // Any other id, including a different letter case, stops the whole mapping
                    // with a plain Exception.
                    throw new Exception("State with id not defined: " + (string)id);
            }
        }

        private List<IDailyRewardPrize> MakePrizes(JSONArray prizesArray)
        {
            var prizes = new List<IDailyRewardPrize>();
            // Prizes keep the order of the JSON array.
            for (var i = 0; i < prizesArray.Count; i++)
            {
                var dailyRewardPrize = MakePrize(prizesArray[i]);
                prizes.Add(dailyRewardPrize);
            }

            return prizes;
        }

        private IDailyRewardPrize MakePrize(JSONNode prize)
        {
            // Unlike MakeStatus, this compares the node's string text taken through Value.
            var type = prize["id"].Value;
            var properties = prize["properties"].AsObject;
            switch (type)
            {
                case "SOFT_CURRENCY":
                    // quantity is read with AsInt, so a missing or non-numeric value becomes 0.
                    return new SoftCurrencyPrize(properties["quantity"].AsInt);
                case "HARD_CURRENCY":
                    return new HardCurrencyPrize(properties["quantity"].AsInt);
                case "MODEL":
                    // A model prize keeps its blueprint id and url as raw strings.
                    return new ModelPrize(properties["blueprintId"].Value, properties["url"].Value);
                case "ADD_POWERUP":
                {
                    try
                    {
                        // The catch below turns an ArgumentException from this parse into a plain
                        // Exception that names the bad value, so an unknown power-up aborts the
                        // whole board, unlike AddPowerUpParser, which maps it to NotHandled.
                        PowerUp.Domain.PowerUpType powerUp =
                            Utils.Collections.EnumUtils.Parse<PowerUp.Domain.PowerUpType>(
                                properties["powerUp"].Value);
                        return new AddPowerUpPrize(powerUp, properties["quantity"].AsInt);
                    }
                    catch (ArgumentException)
                    {
                        throw new Exception("Invalid powerup prize " + properties["powerUp"].Value);
                    }
                }
                default:
                    // An unrecognised prize id also aborts mapping of the entire response.
                    throw new Exception("Prize not recognized " + type);
            }
        }
    }
}
