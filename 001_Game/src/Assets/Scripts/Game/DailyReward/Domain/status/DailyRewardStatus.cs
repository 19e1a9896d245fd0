/*
 * Empty abstract base type for daily reward statuses; it adds no members and serves only as a
 * common type.
 */
namespace Assets.Scripts.Game.DailyReward.Domain.status
{
    public abstract class DailyRewardStatus
    {
    }
}
