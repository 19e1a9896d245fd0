/*
 * Thin wrapper over an IPowerUps store that returns one power-up by type or all of them. It
 * unlocks a power-up or adds to its quantity by calling methods on the object the store returns
 * for that type.
 */
using System.Collections.Generic;

namespace Game.PowerUp.Domain
{
	public class PowerUpService
	{
		private IPowerUps PowerUps;

		public PowerUpService(IPowerUps powerUps)
		{
			PowerUps = powerUps;
		}

		public Domain.PowerUp GetPowerUp(PowerUpType powerUpType)
		{
			return PowerUps.Get(powerUpType);
		}

		public void Unlock(PowerUpType powerUp)
		{
			PowerUps.Get(powerUp).Unlock();
		}

		public List<Domain.PowerUp> GetPowerUps()
		{
			return PowerUps.GetAll();
		}

		public void IncrementPowerUpQuantity(PowerUpType powerUpType, int quantity)
		{
			PowerUps.Get(powerUpType).Increment(quantity);
		}
	}
}
