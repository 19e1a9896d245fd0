/*
 * Tuning values for hypercube tries: the cap reached by timed refill, the seconds needed per
 * refilled try, and a bonus count. Any constructor argument left out takes its default.
 */
namespace Assets.Scripts.Game.Hypercube
{
    public class HypercubeDefinition
    {
        private const int DEFAULT_BONUS_TRIES = 2;
        private const int DEFAULT_MAX_TRIES = 5;
        private const int DEFAULT_LOADING_TIME = 1620;

        public HypercubeDefinition(int maxTries = DEFAULT_MAX_TRIES, int loadingTime = DEFAULT_LOADING_TIME,
            int bonusTries = DEFAULT_BONUS_TRIES)
        {
            MaxTries = maxTries;
            LoadingTime = loadingTime;
            BonusTries = bonusTries;
        }

        public int MaxTries { get; private set; }
        public int LoadingTime { get; private set; }
        public int BonusTries { get; set; }
    }
}
