/*
 * Stores an optional minimum item count under the fixed name "inventory". The summary labels it
 * simply "Count".
 */
using Garvotor.Locks.Definitions;

namespace Game.Locks.Definitions
{
    public class InventoryUnlockDefinition : IUnlockDefinition
    {
        public InventoryUnlockDefinition(int? countGreaterOrEqual)
        {
            CountGreaterOrEqual = countGreaterOrEqual;
        }

        public string Name
        {
            get
            {
                return "inventory";
            }
        }

        public int? CountGreaterOrEqual
        {
            get;
            protected set;
        }

        public string ParamsStr
        {
            get
            {
                return string.Format("Count {0}", CountGreaterOrEqual);
            }
        }
    }
}
