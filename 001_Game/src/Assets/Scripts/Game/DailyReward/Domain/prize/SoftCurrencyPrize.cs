/*
 * Prize that grants a quantity of soft currency; the constructor fixes Type to SoftCurrency, while
 * Quantity stays settable.
 */
namespace Assets.Scripts.Game.DailyReward.Domain.prize {
    public class SoftCurrencyPrize : IDailyRewardPrize {
        public SoftCurrencyPrize(int quantity) {
            Type = DailyRewardPrizeType.SoftCurrency;
            Quantity = quantity;
        }

        public int Quantity { get; set; }

        public DailyRewardPrizeType Type { get; private set; }
    }
}
