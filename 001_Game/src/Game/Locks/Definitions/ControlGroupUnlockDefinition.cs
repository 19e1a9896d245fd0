/*
 * Stores a single control-group id, set once in the constructor, under the fixed name
 * "controlGroup". Its parameter summary echoes that id for display.
 */
using Garvotor.Locks.Definitions;

namespace Game.Locks.Definitions
{
    public class ControlGroupUnlockDefinition : IUnlockDefinition
    {
        public ControlGroupUnlockDefinition(string groupId)
        {
            GroupId = groupId;
        }

        public string Name
        {
            get
            {
                return "controlGroup";
            }
        }

        public string GroupId
        {
            get;
            protected set;
        }

        public string ParamsStr
        {
            get
            {
                return string.Format("ControlGroup {0}", GroupId);
            }
        }
    }
}
