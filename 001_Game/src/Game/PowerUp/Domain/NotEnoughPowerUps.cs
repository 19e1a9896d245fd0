/*
 * Exception thrown when a power-up is spent at zero quantity; it carries the power-up's type.
 */
using System;

namespace Game.PowerUp.Domain
{
	public class NotEnoughPowerUps : Exception
	{
		public NotEnoughPowerUps(PowerUpType type)
		{
			PowerUpType = type;
		}

		public PowerUpType PowerUpType { get; set; }

	}
}
