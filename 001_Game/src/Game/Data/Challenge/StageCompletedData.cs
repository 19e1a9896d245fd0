/*
 * Result of a finished stage: time, voxel and error counts, streak and built count are fixed at
 * construction. Grade is set later through SetGrade and stays 0 until then.
 */
namespace Game.Data.Challenge
{
    public class StageCompletedData
    {
        public StageCompletedData(string stageId, int seconds, int totalVoxels, int glitches, int missed, int maxStreak, int builtCount)
        {
            StageId = stageId;
            Seconds = seconds;
            TotalVoxels = totalVoxels;
            Glitches = glitches;
            Missed = missed;
            MaxStreak = maxStreak;
            BuiltCount = builtCount;
        }

        public string StageId { get; private set; }
        public int Seconds { get; private set; }
        public int TotalVoxels { get; private set; }
        public int Glitches { get; private set; }
        public int Missed { get; private set; }
        public int MaxStreak { get; private set; }
        public int BuiltCount { get; private set; }
        public int Grade { get; private set; }

        /// <summary>
        /// The only way to change a result after construction; every other value is fixed.
        /// </summary>
        public void SetGrade(int grade)
        {
            Grade = grade;
        }
    }
}
