/*
 * Turns a power-up id and quantity into an AddPowerUp effect. It returns null only when properties
 * or id is missing.
 */
using Game.PowerUp.Domain;
using Game.Utils.Collections;
using static Game.Utils.GameInstances;
using SimpleJSON;
using UnityEngine;

namespace Game.Api.Effects.Parsers
{
    public class AddPowerUpParser : IEffectParser
    {
        public IEffect Parse(JSONClass properties)
        {
            if (properties != null)
            {
                JSONNode powerupType = properties["id"];

                if (powerupType != null)
                {
                    // A missing or non-numeric quantity reads as 0 through AsInt.
                    var quantity = properties["quantity"].AsInt;
                    return TryToParsePowerUp(powerupType, quantity);
                }
            }
            return null;
        }

        private IEffect TryToParsePowerUp(JSONNode powerUpType, int quantity)
        {
            try
            {
                return new AddPowerUp(Game.Utils.Collections.EnumUtils.Parse<Game.PowerUp.Domain.PowerUpType>(powerUpType.Value), quantity);

            } catch (System.ArgumentException)
            {
                // A name that doesn't parse is logged and kept as PowerUpType.NotHandled with its
                // quantity, so the effect is still created.
                Debug.LogWarningFormat("Unable to handle powerUp {0}", powerUpType.Value);
                return new AddPowerUp(Game.PowerUp.Domain.PowerUpType.NotHandled, quantity);
            }
        }
    }
}
