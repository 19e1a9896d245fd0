/*
 * Turns an effect's JSON properties into an UnlockPowerUp effect by reading the powerUp entry and
 * parsing its text as a PowerUpType.
 */
using Game.PowerUp.Domain;
using Game.Utils.Collections;
using SimpleJSON;
using UnityEngine;
using System;

namespace Game.Api.Effects.Parsers
{
    public class UnlockPowerUpParser : IEffectParser
    {
        public IEffect Parse(JSONClass properties)
        {
            // Null properties, or a powerUp entry that reads as null, both give null rather than
            // an effect.
            if (properties != null)
            {
                var powerUpType = properties["powerUp"];
                if (powerUpType != null)
                {
                    return TryToParsePowerUp(powerUpType);
                }
            }
            return null;
        }

        private IEffect TryToParsePowerUp(JSONNode powerUpType)
        {
            try
            {
                return new UnlockPowerUp(EnumUtils.Parse<PowerUpType>(powerUpType.Value));
            }
            catch (ArgumentException)
            {
                // A name that EnumUtils.Parse rejects with ArgumentException still gives an
                // effect, typed NotHandled, once a warning is logged.
                Debug.LogWarningFormat("Unable to handle powerUp {0}", powerUpType.Value);
                return new UnlockPowerUp(PowerUpType.NotHandled);
            }
        }
    }
}
