/*
 * Typed base for checkers: DefinitionType is T, and Check casts to T before calling
 * CheckCondition.
 */
using System;
using Garvotor.Locks.Definitions;

namespace Garvotor.Locks.Checkers
{
    public abstract class UnlockChecker<T> : IUnlockChecker where T : IUnlockDefinition
    {
        public Type DefinitionType
        {
            get { return typeof(T); }
        }

        public bool Check(IUnlockDefinition definition, IOperationContext context)
        {
            // A definition that is not a T throws InvalidCastException.
            return CheckCondition((T) definition, context);
        }

        protected abstract bool CheckCondition(T definition, IOperationContext context);
    }
}
