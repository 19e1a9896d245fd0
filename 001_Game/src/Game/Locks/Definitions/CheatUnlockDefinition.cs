/*
 * Carries three optional cheat flags given once at construction. The flags are auto-tutorial, play
 * randoms and play stages. Each is nullable, so a flag can be left absent rather than forced to
 * false.
 */
using Garvotor.Locks.Definitions;

namespace Game.Locks.Definitions
{
    public class CheatUnlockDefinition : IUnlockDefinition
    {
        public CheatUnlockDefinition(bool? autoTutorial, bool? playRandoms, bool? playStages)
        {
            AutoTutorial = autoTutorial;
            PlayRandoms = playRandoms;
            PlayStages = playStages;
        }

        public string Name
        {
            get
            {
                return "cheat";
            }
        }

        public bool? AutoTutorial
        {
            get;
            protected set;
        }

        public bool? PlayRandoms
        {
            get;
            protected set;
        }

        public bool? PlayStages
        {
            get;
            protected set;
        }

        public string ParamsStr
        {
            get
            {
                // An absent flag prints as empty text. For example, true, null, false gives
                // "AutoTutorial True - PlayRandoms  - PlayStages False".
                return string.Format("AutoTutorial {0} - PlayRandoms {1} - PlayStages {2}", AutoTutorial, PlayRandoms, PlayStages);
            }
        }
    }
}
