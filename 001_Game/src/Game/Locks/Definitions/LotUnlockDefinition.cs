/*
 * Holds a lot id and a required LotState for LotUnlockChecker. The state text is converted to the
 * enum once, when the definition is built.
 */
using Garvotor.Locks.Definitions;
using Game.Data.Player.Base;
using Game.Utils.Collections;

namespace Game.Locks.Definitions
{
    public class LotUnlockDefinition : IUnlockDefinition
    {
        public LotUnlockDefinition(string lotId, string stateId)
        {
            LotId = lotId;
            // Converting once in the constructor keeps each later check down to a single enum
            // comparison.
            State = EnumUtils.Parse<LotState>(stateId, true);
        }

        public string Name
        {
            get
            {
                return "lot";
            }
        }

        public string ParamsStr
        {
            get
            {
                return string.Format("Lot {0} in {1} state", LotId, State);
            }
        }

        public string LotId
        {
            get;
            private set;
        }

        public LotState State
        {
            get;
            private set;
        }
    }
}
