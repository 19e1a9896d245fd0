/*
 * Passes only when the base lot with the definition's id exists and its state equals the state
 * stored in the definition; an unknown lot id returns false.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.Facades;
using Game.Locks.Definitions;

namespace Game.Locks.Checkers
{
    public class LotUnlockChecker : UnlockChecker<LotUnlockDefinition>
    {
        protected override bool CheckCondition(LotUnlockDefinition definition, IOperationContext context)
        {
            var lot = BaseFacade.Instance.GetLot(definition.LotId);
            return (lot != null && lot.State == definition.State);
        }
    }
}
