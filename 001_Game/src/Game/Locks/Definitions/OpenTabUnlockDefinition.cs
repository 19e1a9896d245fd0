/*
 * Stores the tab name read by OpenTabUnlockChecker, which compares it case-insensitively against
 * the inventory and main tab values.
 */
using Garvotor.Locks.Definitions;

namespace Game.Locks.Definitions
{
    public class OpenTabUnlockDefinition : IUnlockDefinition
    {
        public OpenTabUnlockDefinition(string tabName)
        {
            TabName = tabName;
        }

        public string Name
        {
            get
            {
                return "openTab";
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
