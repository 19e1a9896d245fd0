/*
 * Prize that grants a quantity of one power-up type; the constructor fixes Type to AddPowerUp, and
 * nothing afterwards can change it.
 */
using Game.PowerUp.Domain;

namespace Assets.Scripts.Game.DailyReward.Domain.prize {
    public class AddPowerUpPrize : IDailyRewardPrize {
        public AddPowerUpPrize(PowerUpType powerUpType, int quantity) {
            Type = DailyRewardPrizeType.AddPowerUp;
            PowerUpType = powerUpType;
            Quantity = quantity;
        }

        public int Quantity { get; set; }
        public PowerUpType PowerUpType { get; set; }

        public DailyRewardPrizeType Type { get; private set; }
    }
}
