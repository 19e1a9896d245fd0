/*
 * Prize that grants a quantity of hard currency; the constructor fixes Type to HardCurrency, while
 * Quantity stays settable.
 */
namespace Assets.Scripts.Game.DailyReward.Domain.prize {
    public class HardCurrencyPrize : IDailyRewardPrize {
        public HardCurrencyPrize(int quantity) {
            Type = DailyRewardPrizeType.HardCurrency;
            Quantity = quantity;
        }

        public int Quantity { get; set; }

        public DailyRewardPrizeType Type { get; private set; }
    }
}
