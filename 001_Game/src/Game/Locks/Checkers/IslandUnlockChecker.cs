/*
 * Passes only when the island with the definition's id exists on the map and its current state
 * equals the state stored in the definition; an unknown island id fails.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.Facades;
using Game.Locks.Definitions;

namespace Game.Locks.Checkers
{
    public class IslandUnlockChecker : UnlockChecker<IslandUnlockDefinition>
    {
        protected override bool CheckCondition(IslandUnlockDefinition definition, IOperationContext context)
        {
            var island = MapFacade.Instance.GetIsland(definition.IslandId);
            return island != null && island.State == definition.State;
        }
    }
}
