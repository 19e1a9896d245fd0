/*
 * Effect that passes a level, together with its current and maximum XP, to the inherited player
 * facade in one UpdateXP call.
 */
namespace Game.Api.Effects
{
    public class SetLevel : Effect
    {
        public SetLevel(int level, int xp, int maxXp)
        {
            Level = level;
            Xp = xp;
            MaxXp = maxXp;
        }

        public int Level { get; private set; }

        public int Xp { get; private set; }

        public int MaxXp { get; private set; }

        protected override void ApplyOnce()
        {
            playerFacade.UpdateXP(Level, Xp, MaxXp);
        }
    }
}
