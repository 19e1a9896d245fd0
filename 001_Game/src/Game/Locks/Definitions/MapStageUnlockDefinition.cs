/*
 * Holds a map stage id, an optional list of allowed state names and an optional unlocked flag.
 * MapStageUnlockChecker applies each of these only when it is non-null.
 */
using Garvotor.Locks.Definitions;

namespace Game.Locks.Definitions
{
    public class MapStageUnlockDefinition : IUnlockDefinition
    {
        public MapStageUnlockDefinition(string mapStageId, string stageStatesCSV, bool? unlocked)
        {
            StageId = mapStageId;
            // A null CSV leaves StageStates null, which turns the state filter off. Entries are
            // not trimmed, so "a, b" yields "a" and " b".
            StageStates = stageStatesCSV == null ? null : stageStatesCSV.Split(',');
            Unlocked = unlocked;
        }

        public string Name
        {
            get
            {
                return "mapStage";
            }
        }

        public string StageId
        {
            get;
            protected set;
        }

        public string[] StageStates
        {
            get;
            protected set;
        }

        /// <summary>
        /// A null value skips the locked-flag test in the checker.
        /// </summary>
        public bool? Unlocked
        {
            get;
            protected set;
        }

        public string ParamsStr
        {
            get
            {
                return string.Format("StageId {0} - StageStates {1} - Unlocked {2}", StageId, StageStates, Unlocked);
            }
        }
    }
}
