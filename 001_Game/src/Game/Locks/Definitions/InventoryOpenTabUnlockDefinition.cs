/*
 * Stores an inventory tab name under the fixed name "inventoryOpenTab". It is a separate type from
 * the open-tab definition even though it holds the same single field.
 */
using Garvotor.Locks.Definitions;

namespace Game.Locks.Definitions
{
    public class InventoryOpenTabUnlockDefinition : IUnlockDefinition
    {
        public InventoryOpenTabUnlockDefinition(string tabName)
        {
            TabName = tabName;
        }

        public string Name
        {
            get
            {
                return "inventoryOpenTab"; 
            }
        }

        public string ParamsStr
        {
            get
            {
                return string.Format("TabName {0}", TabName);
            }
        }

        public string TabName
        {
            get;
            protected set;
        }
    }
}
