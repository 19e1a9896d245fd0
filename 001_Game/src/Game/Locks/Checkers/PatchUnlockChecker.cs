/*
 * Passes only when the base patch with the definition's id exists and its state equals the state
 * stored in the definition; an unknown patch id returns false.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.Facades;
using Game.Locks.Definitions;

namespace Game.Locks.Checkers
{
    public class PatchUnlockChecker : UnlockChecker<PatchUnlockDefinition>
    {
        protected override bool CheckCondition(PatchUnlockDefinition definition, IOperationContext context)
        {
            var patch = BaseFacade.Instance.GetPatch(definition.PatchId);
            return (patch != null && patch.State == definition.State);
        }
    }
}
