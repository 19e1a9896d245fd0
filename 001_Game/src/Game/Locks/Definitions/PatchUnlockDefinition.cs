/*
 * Holds a patch id and a required PatchState for PatchUnlockChecker. The state text is turned into
 * the enum once, at construction.
 */
using Garvotor.Locks.Definitions;
using Game.Data.Player.Base;
using Game.Utils.Collections;

namespace Game.Locks.Definitions
{
    public class PatchUnlockDefinition : IUnlockDefinition
    {
        public PatchUnlockDefinition(string patchId, string stateId)
        {
            PatchId = patchId;
            // Converting here means each check does a single enum comparison instead of parsing
            // text every time.
            State = EnumUtils.Parse<PatchState>(stateId, true);
        }

        public string Name
        {
            get
            {
                return "patch";
            }
        }

        public string ParamsStr
        {
            get
            {
                return string.Format("Patch {0} in {1} state", PatchId, State);
            }
        }

        public string PatchId
        {
            get;
            private set;
        }

        public PatchState State
        {
            get;
            private set;
        }
    }
}
