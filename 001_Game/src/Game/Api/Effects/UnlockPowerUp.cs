/*
 * Effect that unlocks one power-up type through the shared PowerUpService; the type is NotHandled
 * when UnlockPowerUpParser could not read it.
 */
using Game.PowerUp.Domain;

namespace Game.Api.Effects
{
    public class UnlockPowerUp : Effect
    {
        public UnlockPowerUp(PowerUpType type)
        {
            Type = type;
        }

        public PowerUpType Type { get; private set; }

        protected override void ApplyOnce()
        {
            Utils.GameInstances.PowerUpService.Unlock(Type);
        }
    }
}
