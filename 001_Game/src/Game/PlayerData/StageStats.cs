/*
 * Immutable record of a stage play's statistics, built either from values or from a server JSON
 * object.
 */
using SimpleJSON;

namespace Game.PlayerData
{
    public class StageStats
    {
        public float Seconds { get; private set; }
        public int Glitches { get; private set; }
        public int Missed { get; private set; }
        public int TotalVoxels { get; private set; }
        public int MaxStreak { get; private set; }
        public int BuiltCount { get; private set; }

        public StageStats(float seconds, int glitches, int missed, int totalVoxels, int maxStreak, int builtCount)
        {
            Seconds = seconds;
            Glitches = glitches;
            Missed = missed;
            TotalVoxels = totalVoxels;
            MaxStreak = maxStreak;
            BuiltCount = builtCount;
        }

        public StageStats(JSONNode data)
            : this(data["seconds"].AsFloat, data["glitches"].AsInt, data["missed"].AsInt, data["placed"].AsInt,
                data["maxStreak"].AsInt, data["builtCount"].AsInt)
        {
        }

        public bool IsEmpty()
        {
            // Only BuiltCount decides emptiness; stats with recorded seconds but zero builds still
            // count as empty.
            return BuiltCount == 0;
        }
    }
}
