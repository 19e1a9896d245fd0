/*
 * Stores one optional ready-to-collect flag for the daily reward under the fixed name
 * "dailyReward". A null flag prints as empty text in the summary.
 */
using Garvotor.Locks.Definitions;

namespace Game.Locks.Definitions
{
    public class DailyRewardUnlockDefinition : IUnlockDefinition
    {
        public DailyRewardUnlockDefinition(bool? readyToCollect)
        {
            ReadyToCollect = readyToCollect;
        }

        public string Name
        {
            get
            {
                return "dailyReward";
            }
        }

        public bool? ReadyToCollect
        {
            get;
            protected set;
        }

        public string ParamsStr
        {
            get
            {
                return string.Format("ReadyToCollect {0}", ReadyToCollect);
            }
        }
    }
}
