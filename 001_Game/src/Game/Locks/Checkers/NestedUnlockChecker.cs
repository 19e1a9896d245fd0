/*
 * Combines child conditions with AND, OR or NOT, sending each child back through
 * LockService.Instance.CheckCondition so nested definitions can be any depth. A definition with no
 * children throws. So does a NestedType other than the three registered ones.
 */
using System;
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.Locks.Definitions;

namespace Game.Locks.Checkers
{
    public class NestedUnlockChecker : UnlockChecker<NestedUnlockDefinition>
    {
        protected override bool CheckCondition(NestedUnlockDefinition definition, IOperationContext context)
        {
            if (definition.unlockConditions.Count == 0) throw new Exception("No nested condition found");

            // NestedType instances are shared singletons, so reference equality picks the branch.
            if (definition.NestedType == NestedType.And)
            {
                // AND stops at the first child that fails. For children that give true, false,
                // true, the third child is never evaluated.
                foreach (var condition in definition.unlockConditions)
                {
                    if (!LockService.Instance.CheckCondition(condition, context))
                    {
                        return false;
                    }
                }

                return true;
            }
            else if (definition.NestedType == NestedType.Or)
            {
                // OR stops at the first child that passes and returns false only when every child
                // fails.
                foreach (var condition in definition.unlockConditions)
                {
                    if (LockService.Instance.CheckCondition(condition, context))
                    {
                        return true;
                    }
                }

                return false;
            }
            else if (definition.NestedType == NestedType.Not)
            {
                // NOT needs exactly one child. Two or more throws instead of negating only the
                // first.
                if (definition.unlockConditions.Count != 1) throw new Exception("Nested 'Not' condition supports only one nested condition");

                return !LockService.Instance.CheckCondition(definition.unlockConditions[0], context);
            }
            else
                throw new Exception("Not suppoted nested condition type "+definition.NestedType);
        }
    }
}
