/*
 * Holds a UI group name and the visibility UIGroupUnlockChecker looks for. Both are fixed at
 * construction, and Visible is a plain bool, so it is always set.
 */
using Garvotor.Locks.Definitions;

namespace Game.Locks.Definitions
{
    public class UIGroupUnlockDefinition : IUnlockDefinition
    {
        public UIGroupUnlockDefinition(string groupName, bool visible)
        {
            GroupName = groupName;
            Visible = visible;
        }

        public string Name
        {
            get
            {
                return "uiGroup";
            }
        }

        public string ParamsStr
        {
            get
            {
                return string.Format("Group {0} - Visible {1}", GroupName, Visible);
            }
        }

        public string GroupName
        {
            get;
            private set;
        }

        public bool Visible
        {
            get;
            private set;
        }
    }
}
