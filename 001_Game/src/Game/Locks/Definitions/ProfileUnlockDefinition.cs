/*
 * Holds the single flag ProfileUnlockChecker compares with whether the player has set a profile.
 */
using Garvotor.Locks.Definitions;

namespace Game.Locks.Definitions
{
    public class ProfileUnlockDefinition : IUnlockDefinition
    {
        public ProfileUnlockDefinition(bool isSet)
        {
            IsSet = isSet;
        }

        public string Name
        {
            get
            {
                return "profile";
            }
        }

        public string ParamsStr
        {
            get
            {
                // Gives "is set" or "is not set" instead of a labeled value.
                return (IsSet ? "is set" : "is not set");
            }
        }

        public bool IsSet
        {
            get;
            protected set;
        }
    }
}
