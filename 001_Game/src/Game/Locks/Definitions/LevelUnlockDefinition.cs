/*
 * Holds the minimum player level that LevelUnlockChecker compares against, fixed at construction.
 * The summary prints it as "Level N".
 */
using Garvotor.Locks.Definitions;

namespace Game.Locks.Definitions
{
    public class LevelUnlockDefinition : IUnlockDefinition
    {
        public LevelUnlockDefinition(int level)
        {
            Level = level;
        }

        public string Name
        {
            get
            {
                return "level";
            }
        }

        public string ParamsStr
        {
            get
            {
                return string.Format("Level {0}", Level);
            }
        }

        public int Level
        {
            get;
            private set;
        }
    }
}
