/*
 * Holds three optional base-building criteria, set once through the constructor: inactive spots,
 * patch availability and a state string. It exposes them with a fixed type name and a readable
 * parameter summary.
 */
using Garvotor.Locks.Definitions;

namespace Game.Locks.Definitions
{
    public class BaseBuildingUnlockDefinition : IUnlockDefinition
    {
        public BaseBuildingUnlockDefinition(int? inactiveSpots, bool? availablePatchToBuy, string state)
        {
            InactiveSpots = inactiveSpots;
            AvailablePatchToBuy = availablePatchToBuy;
            State = state;
        }

        /// <summary>
        /// Fixed identifier. Each definition class shown returns a different one.
        /// </summary>
        public string Name
        {
            get
            {
                return "basebuilding";
            }
        }

        public int? InactiveSpots
        {
            get;
            protected set;
        }

        public bool? AvailablePatchToBuy
        {
            get;
            protected set;
        }

        public string State
        {
            get;
            protected set;
        }

        public string ParamsStr
        {
            get
            {
                // Null values format as empty text. For example, 3, null, "x" gives "InactiveSpots
                // 3 - AvailablePatchToBuy  - State x".
                return string.Format("InactiveSpots {0} - AvailablePatchToBuy {1} - State {2}", InactiveSpots, AvailablePatchToBuy, State);
            }
        }
    }
}
