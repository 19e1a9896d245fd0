/*
 * Step that finds the first patch that is unlocked and not yet active, and writes its id into the
 * id parameter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Data.Player.Base;
using Game.Facades;

namespace Game.Tasks.Base
{
    public class GetUnlockedPatchIdSubTask : AbstractSubTask
    {
        public GetUnlockedPatchIdSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            Patch availablePatch = null;

            var patches = AbstractFacade<BaseFacade>.Instance.GetPatches();
            // The order follows GetPatches, and the first match wins.
            availablePatch = patches.FirstOrDefault(patch => !patch.IsLocked && !patch.IsActive);

            // If no patch qualifies, id keeps whatever value it had instead of being cleared.
            if (availablePatch != null)
            {
                TrySetParameterValue("id", availablePatch.Id);
            }

            yield return null;
        }
    }
}
