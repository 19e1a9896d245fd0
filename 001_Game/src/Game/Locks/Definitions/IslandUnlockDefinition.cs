/*
 * Holds an island id and a required island state for IslandUnlockChecker. The state text is
 * converted to an IslandState once, at construction.
 */
using Garvotor.Locks.Definitions;
using Game.PlayerData;
using Game.Utils.Collections;

namespace Game.Locks.Definitions
{
    public class IslandUnlockDefinition : IUnlockDefinition
    {
        public IslandUnlockDefinition(string islandId, string stateId)
        {
            IslandId = islandId;
            // Parsing here means the checker compares enum values directly and never handles the
            // raw state string.
            State = EnumUtils.Parse<IslandState>(stateId, true);
        }

        public string Name
        {
            get
            {
                return "island";
            }
        }

        public string ParamsStr
        {
            get
            {
                return string.Format("Island {0} in {1} state", IslandId, State);
            }
        }

        public string IslandId
        {
            get;
            private set;
        }

        public IslandState State
        {
            get;
            private set;
        }
    }
}
