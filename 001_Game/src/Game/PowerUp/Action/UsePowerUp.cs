/*
 * Spends one power-up of a given type from a shared list, then reports the use through the
 * commands manager and calls back when that command succeeds.
 */
using System;
using System.Collections.Generic;
using Game.Api;
using Game.PowerUp.Domain;

namespace Game.PowerUp.Action
{
    public class UsePowerUp
    {
        private readonly List<Domain.PowerUp> _powerUps;
        private readonly ICommandsManager _commandsManager;

        public UsePowerUp(List<Domain.PowerUp> powerUps, ICommandsManager commandsManager)
        {
            _powerUps = powerUps;
            _commandsManager = commandsManager;
        }

        public void Do(PowerUpType type, System.Action onSucceded)
        {
            // Takes the first entry of that type. A locked power-up returns silently and never
            // calls back.
            var powerUp = _powerUps.Find(p => p.Type.Equals(type));
            if (powerUp.Locked)
            {
                return;
            }
            // The count is lowered locally before the command is sent. At zero this throws
            // NotEnoughPowerUps, and no command is sent.
            powerUp.Decrement();
            _commandsManager.UsePowerUp(powerUp, v => onSucceded.Invoke(), null, null);
        }
    }
}
