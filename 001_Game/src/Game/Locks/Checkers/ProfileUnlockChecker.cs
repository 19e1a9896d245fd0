/*
 * Passes when whether the player has set a profile matches IsSet, so IsSet false passes only
 * before a profile exists.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.Facades;
using Game.Locks.Definitions;

namespace Game.Locks.Checkers
{
    public class ProfileUnlockChecker : UnlockChecker<ProfileUnlockDefinition>
    {
        protected override bool CheckCondition(ProfileUnlockDefinition definition, IOperationContext context)
        {
            return definition.IsSet == PlayerFacade.Instance.HasSetProfile();
        }
    }
}
