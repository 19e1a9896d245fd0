/*
 * Holds one power-up's type, count, lock state, price and cooldown; only its own methods can
 * change them.
 */
using System;
using Game.Trades;

namespace Game.PowerUp.Domain
{
	public class PowerUp
	{
		public PowerUpType Type { get; private set; }
		public int Quantity { get; private set; }
		public bool Locked { get; private set; }
		public Cost Cost { get; private set; }
		public float Cooldown { get; private set; }

		public PowerUp(PowerUpType type, int quantity, bool locked, Cost cost, float cooldown)
		{
			Type = type;
			Locked = locked;
			Quantity = quantity;
			Cost = cost;
			Cooldown = cooldown;
		}

		/// <summary>
		/// At zero this throws NotEnoughPowerUps and leaves Quantity unchanged, so the count never
		/// drops below zero here.
		/// </summary>
		public void Decrement()
		{
			if (Quantity <= 0)
			{
				throw new NotEnoughPowerUps(Type);
			}
			Quantity--;
		}

		/// <summary>
		/// Adds without any check; a negative argument lowers the count.
		/// </summary>
		public void Increment(int quantity)
		{
			Quantity += quantity;
		}

		public void Unlock()
		{
			Locked = false;
		}
	}
}
