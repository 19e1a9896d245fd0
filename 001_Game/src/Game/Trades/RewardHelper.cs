/*
 * Builds a Reward from the JSON "sc" and "hc" amounts the same way costs are built. It also reads
 * currency amounts back from a reward, including one nested in a MultipleReward.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

namespace Game.Trades
{
    public class RewardHelper
    {
        public static Reward GetReward(JSONNode data)
        {
            if (data == null)
            {
                return null;
            }

            List<Reward> rewards = GetRewards(data).ToList();

            // Two keys give a MultipleReward, one key gives that reward alone, and no key gives
            // null.
            return rewards.Count > 1 ? new MultipleReward(rewards) : rewards.FirstOrDefault();
        }

        private static IEnumerable<Reward> GetRewards(JSONNode data)
        {
            if (data["sc"] != null)
            {
                yield return new ScReward(data["sc"].AsInt);
            }

            if (data["hc"] != null)
            {
                yield return new HcReward(data["hc"].AsInt);
            }
        }

        public static int GetScAmount(Reward reward)
        {
            if (reward != null)
            {
                // Get finds the soft part inside a MultipleReward. A null reward or one with no
                // soft part gives 0.
                ScReward scReward = reward.Get<ScReward>();
                if (scReward != null)
                {
                    return scReward.Amount;
                }
            }
            return 0;
        }

        public static int GetHcAmount(Reward reward)
        {
            if (reward != null)
            {
                HcReward hcReward = reward.Get<HcReward>();
                if (hcReward != null)
                {
                    return hcReward.Amount;
                }
            }
            return 0;
        }

        public static int GetAmount(Reward reward)
        {
            // The soft amount wins if it is positive: sc 0 with hc 5 gives 5, sc 10 with hc 5
            // gives 10, and no positive amount gives 0.
            return FirstPositive(GetScAmount(reward), GetHcAmount(reward));
        }

        static int FirstPositive(params int[] values)
        {
            return values.FirstOrDefault(n => n > 0);
        }
    }
}
