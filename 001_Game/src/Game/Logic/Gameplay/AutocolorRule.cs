namespace Game.Logic.Gameplay
{
    public class AutocolorRule
    {
        public AutocolorRule(bool enabled, bool tintUncolored)
        {
            Enabled = enabled;
            // Only an automatic colour can leave the cubes uncoloured: without one the player picks each colour from the palette.
            TintUncolored = enabled && tintUncolored;
        }

        public bool Enabled { get; private set; }
        public bool TintUncolored { get; private set; }

        public bool UsePalette
        {
            get { return !TintUncolored; }
        }
    }
}
