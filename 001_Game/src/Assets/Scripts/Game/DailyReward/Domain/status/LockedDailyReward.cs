/*
 * Status of a reward that cannot be reached yet; it carries no data.
 */
namespace Assets.Scripts.Game.DailyReward.Domain.status {
    public class LockedDailyReward : DailyRewardStatus {
    }
}
