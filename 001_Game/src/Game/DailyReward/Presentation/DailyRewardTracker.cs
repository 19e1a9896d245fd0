/*
 * Declares one hook reporting a collected reward's day and whether its collection completed.
 */
namespace Game.DailyReward.Presentation
{
    public interface DailyRewardTracker
    {
        void TrackRewardCollected(int day, bool isCollectionComplete);
    }
}
