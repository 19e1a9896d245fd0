/*
 * Names the four kinds of prize a daily reward prize can report through its Type.
 */
namespace Assets.Scripts.Game.DailyReward.Domain.prize
{
    public enum DailyRewardPrizeType
    {
        SoftCurrency,
        HardCurrency,
        Model,
        AddPowerUp
    }
}
