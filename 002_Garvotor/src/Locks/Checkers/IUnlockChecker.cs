/*
 * Checks one kind of unlock definition, identified by DefinitionType.
 */
using System;
using Garvotor.Locks.Definitions;

namespace Garvotor.Locks.Checkers
{
    public interface IUnlockChecker
    {
        Type DefinitionType { get; }
        bool Check(IUnlockDefinition definition, IOperationContext context);
    }
}
