/*
 * View contract for power-ups: listing them, offering a purchase, refreshing one entry and
 * starting or stopping a cooldown timer.
 */
using System.Collections.Generic;
using Game.PowerUp.Domain;

namespace Game.PowerUp.Action
{
    public interface IPowerUpsView
    {
        void Show(List<Domain.PowerUp> powerUps);
        void ShowBuy(PowerUpType powerUp);
        void Refresh(Domain.PowerUp powerUp);
        void StartCooldown(PowerUpType powerUpType, float time);
        void StopCooldown();
    }
}
