/*
 * Passes only when the stage with the definition's id exists and its state equals the state stored
 * in the definition; an unknown stage id fails.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.Facades;
using Game.Locks.Definitions;

namespace Game.Locks.Checkers
{
    public class StageUnlockChecker : UnlockChecker<StageUnlockDefinition>
    {
        protected override bool CheckCondition(StageUnlockDefinition definition, IOperationContext context)
        {
            var stage = MapFacade.Instance.GetStage(definition.StageId);
            return (stage != null && stage.State == definition.State);
        }
    }
}
