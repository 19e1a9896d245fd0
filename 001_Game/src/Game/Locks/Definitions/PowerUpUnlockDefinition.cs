/*
 * Holds a power-up type and an optional locked flag for PowerUpUnlockChecker. The power-up id text
 * is turned into a PowerUpType once, at construction.
 */
using Garvotor.Locks.Definitions;
using Game.PowerUp.Domain;
using Game.Utils.Collections;

namespace Game.Locks.Definitions
{
    public class PowerUpUnlockDefinition : IUnlockDefinition
    {
        public PowerUpUnlockDefinition(string powerUpId, bool? locked)
        {
            PowerUpId = EnumUtils.Parse<PowerUpType>(powerUpId, true);
            Locked = locked;
        }

        public string Name
        {
            get
            {
                return "powerUp";
            }
        }

        public string ParamsStr
        {
            get
            {
                return string.Format("PowerUp {0} locked {1}", PowerUpId, Locked);
            }
        }

        public PowerUpType PowerUpId
        {
            get;
            private set;
        }

        /// <summary>
        /// A null value makes the checker accept the power-up whether it is locked or not, as long
        /// as power-ups are enabled.
        /// </summary>
        public bool? Locked
        {
            get;
            private set;
        }
    }
}
