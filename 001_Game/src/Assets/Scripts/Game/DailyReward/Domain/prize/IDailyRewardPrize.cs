/*
 * Common shape of a daily reward prize: each one exposes only which kind of prize it is.
 */
namespace Assets.Scripts.Game.DailyReward.Domain.prize
{
    public interface IDailyRewardPrize
    {
        DailyRewardPrizeType Type { get; }
    }
}
