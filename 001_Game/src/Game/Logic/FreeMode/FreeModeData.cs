/*
 * Accumulates per-session free mode statistics: elapsed time, counters for erasing, painting,
 * bombs and front-view clicks, and whether the model was shared. Each value starts at zero or
 * false and changes only through its increment or setter method.
 */
namespace Game.Logic.FreeMode
{
    public class FreeModeData
    {
        /// <summary>
        /// Counts every erase, with or without the tool; hold erases are derived from this total.
        /// </summary>
        private int _totalErasedVoxels;

        public FreeModeData()
        {
            ElapsedTime = 0;
            ToolErasedVoxels = 0;
            PaintedVoxels = 0;
            BombsUsed = 0;
            FrontViewCount = 0;
            Shared = false;
        }

        public float ElapsedTime { get; private set; }
        public int ToolErasedVoxels { get; private set; }
        public int PaintedVoxels { get; private set; }
        public int BombsUsed { get; private set; }
        public int FrontViewCount { get; private set; }
        public bool Shared { get; private set; }

        /// <summary>
        /// Erases not made with the tool: with 10 total erases, of which 3 were tool erases, this
        /// gives 7. For the difference to hold, tool erases must also be counted through
        /// IncrementErasedVoxels.
        /// </summary>
        public int HoldErasedVoxels
        {
            get { return _totalErasedVoxels - ToolErasedVoxels; }
        }

        public void IncrementElapsedTime(float delta)
        {
            ElapsedTime += delta;
        }

        public void IncrementToolErasedVoxels()
        {
            ToolErasedVoxels++;
        }

        public void IncrementErasedVoxels()
        {
            _totalErasedVoxels++;
        }

        public void IncrementPaintedVoxels()
        {
            PaintedVoxels++;
        }

        public void IncrementBombCount()
        {
            BombsUsed++;
        }

        public void IncrementFrontViewClicks()
        {
            FrontViewCount++;
        }

        public void HasShared(bool shared)
        {
            Shared = shared;
        }
    }
}
