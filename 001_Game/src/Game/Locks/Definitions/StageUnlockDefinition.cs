/*
 * Holds a stage id and a required StageState for StageUnlockChecker. The state text is converted
 * to the enum once, at construction.
 */
using Garvotor.Locks.Definitions;
using Game.PlayerData;
using Game.Utils.Collections;

namespace Game.Locks.Definitions
{
    public class StageUnlockDefinition : IUnlockDefinition
    {
        public StageUnlockDefinition(string stageId, string stateId)
        {
            StageId = stageId;
            // Converting here lets each check do a single enum comparison.
            State = EnumUtils.Parse<StageState>(stateId, true);
        }

        public string Name
        {
            get
            {
                return "stage";
            }
        }

        public string ParamsStr
        {
            get
            {
                return string.Format("Stage {0} in {1} state", StageId, State);
            }
        }

        public string StageId
        {
            get;
            private set;
        }

        public StageState State
        {
            get;
            private set;
        }
    }
}
