/*
 * Lookup contract for power-ups, by type or as a whole list.
 */
using System.Collections.Generic;

namespace Game.PowerUp.Domain
{
    public interface IPowerUps
    {
        PowerUp Get(PowerUpType type);
        List<PowerUp> GetAll();
    }
}
