/*
 * Passes when the player's level is at least the required level; for example, Level 5 passes at
 * level 5 and at any higher level.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.Facades;
using Game.Locks.Definitions;

namespace Game.Locks.Checkers
{
    public class LevelUnlockChecker : UnlockChecker<LevelUnlockDefinition>
    {
        protected override bool CheckCondition(LevelUnlockDefinition definition, IOperationContext context)
        {
            return PlayerFacade.Instance.GetUserLevel() >= definition.Level;
        }
    }
}
