/*
 * Fails whenever power-ups are turned off as a feature. Otherwise it passes when Locked is null,
 * or when the power-up's locked flag equals Locked.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.Facades;
using Game.Locks.Definitions;
using Game.PowerUp.Domain;
using Game.Utils;

namespace Game.Locks.Checkers
{
    public class PowerUpUnlockChecker : UnlockChecker<PowerUpUnlockDefinition>
    {
        protected override bool CheckCondition(PowerUpUnlockDefinition definition, IOperationContext context)
        {
            if(!FeatureService.Instance.IsPowerUpsEnabled()) return false;            
            var powerUp = Utils.GameInstances.PowerUpService.GetPowerUp(definition.PowerUpId);

            // The power-up is still fetched when Locked is null, but its flag is read only when
            // Locked has a value.
            return (definition.Locked == null || powerUp.Locked == definition.Locked);
        }
    }
}
