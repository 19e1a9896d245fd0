/*
 * List-backed implementation of IPowerUps; Get returns the first power-up of the requested type,
 * or null when none matches.
 */
using System.Collections.Generic;
using System.Linq;
using Game.PowerUp.Domain;

namespace Game
{
    public class PowerUps : IPowerUps
    {
        private readonly List<PowerUp.Domain.PowerUp> _powerUps;

        public PowerUps(List<PowerUp.Domain.PowerUp> powerUps)
        {
            // The list is kept by reference, and GetAll returns that same list.
            _powerUps = powerUps;
        }

        public PowerUp.Domain.PowerUp Get(PowerUpType type)
        {
            return _powerUps.FirstOrDefault(powerUp => powerUp.Type == type);
        }

        public List<PowerUp.Domain.PowerUp> GetAll()
        {
            return _powerUps;
        }
    }
}
