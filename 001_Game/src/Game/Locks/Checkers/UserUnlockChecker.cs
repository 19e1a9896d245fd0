/*
 * Matches the current player against four optional criteria: user id, first login, legacy status
 * and an account-creation cutoff. Any criterion that is set and differs returns false, and null
 * criteria are ignored.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.Facades;
using Game.Locks.Definitions;

namespace Game.Locks.Checkers
{
    public class UserUnlockChecker : UnlockChecker<UserUnlockDefinition>
    {
        protected override bool CheckCondition(UserUnlockDefinition definition, IOperationContext context)
        {
            var playerFacade = PlayerFacade.Instance;
            if ((definition.UserId != null) && (definition.UserId != playerFacade.GetUserId())) return false;

            if ((definition.FirstLogin != null) && (definition.FirstLogin != playerFacade.IsFirstLogin())) return false;

            if ((definition.IsLegacy != null) && (definition.IsLegacy != playerFacade.IsLegacyUser())) return false;

            // Accounts created on or before the cutoff pass. For example, a cutoff of day 10
            // passes an account from day 10 and fails one from day 11.
            if (definition.CreationDateBefore != null && (definition.CreationDateBefore < playerFacade.GetStats().CreationDate)) return false;

            return true;
        }
    }
}
