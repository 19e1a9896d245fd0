/*
 * Parameterless definition whose only content is its fixed name. Its parameter summary is always
 * empty.
 */
using Garvotor.Locks.Definitions;

namespace Game.Locks.Definitions
{
    public class DeepLinkUnlockDefinition : IUnlockDefinition
    {
        public DeepLinkUnlockDefinition()
        {
        }

        public string Name
        {
            get
            {
                return "deepLink";
            }
        }

        public string ParamsStr
        {
            get
            {
                return string.Empty;
            }
        }
    }
}
