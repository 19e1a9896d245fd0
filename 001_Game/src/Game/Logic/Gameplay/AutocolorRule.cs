namespace Game.Logic.Gameplay
{
    public class AutocolorRule
    {
        public AutocolorRule(bool enabled, bool tintUncolored)
        {
            Enabled = enabled;
            TintUncolored = tintUncolored;
        }

        public bool Enabled { get; private set; }
        public bool TintUncolored { get; private set; }

        public bool UsePalette
        {
            get { return !(Enabled && TintUncolored); }
        }
    }
}
