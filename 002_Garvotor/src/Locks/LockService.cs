/*
 * Evaluates lock conditions by sending each definition to the checker registered for its type. At
 * construction it scans its own assembly for concrete checkers with a public parameterless
 * constructor and registers one instance of each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Locks.Checkers;
using Garvotor.Locks.Definitions;

namespace Garvotor.Locks
{
    public class LockService
    {
        private static LockService instance;

        private readonly Dictionary<Type, IUnlockChecker> checkers = new Dictionary<Type, IUnlockChecker>();

        public LockService()
        {
            var types = typeof(LockService).Assembly.GetTypes()
                .Where(t => typeof(IUnlockChecker).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null);

            foreach (var type in types) RegisterChecker((IUnlockChecker) Activator.CreateInstance(type));
        }

        public static LockService Instance
        {
            get { return instance ?? (instance = new LockService()); }
        }

        public void RegisterChecker(IUnlockChecker checker)
        {
            // Keyed by DefinitionType, so a later checker for the same type replaces the earlier
            // one.
            checkers[checker.DefinitionType] = checker;
        }

        public bool CheckCondition(IUnlockDefinition definition, IOperationContext context)
        {
            // Walks up the base class chain, so a checker for a base definition class covers its
            // subclasses; interfaces are not searched.
            for (var type = definition.GetType(); type != null; type = type.BaseType)
            {
                IUnlockChecker checker;
                if (checkers.TryGetValue(type, out checker)) return checker.Check(definition, context);
            }

            throw new InvalidOperationException(string.Format("No unlock checker for '{0}' ({1})", definition.Name, definition.GetType()));
        }

        public bool IsUnlocked(Lock lockObject, IOperationContext context)
        {
            // A lock with no conditions counts as unlocked; evaluation stops at the first failing
            // condition.
            return lockObject.UnlockConditions.All(condition => CheckCondition(condition, context));
        }
    }
}
