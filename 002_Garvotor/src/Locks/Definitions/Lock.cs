/*
 * A lock identified by an id, with the list of conditions LockService requires all to pass.
 */
using System.Collections.Generic;

namespace Garvotor.Locks.Definitions
{
    public class Lock
    {
        public Lock(int id)
        {
            Id = id;
            UnlockConditions = new List<IUnlockDefinition>();
        }

        public int Id { get; private set; }
        public List<IUnlockDefinition> UnlockConditions { get; private set; }

        public void AddUnlockCondition(IUnlockDefinition condition)
        {
            UnlockConditions.Add(condition);
        }
    }
}
