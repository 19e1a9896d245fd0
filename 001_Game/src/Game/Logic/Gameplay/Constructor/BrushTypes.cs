/*
 * Names the three brush actions: attach, erase and paint.
 */
namespace Game.Logic.Gameplay.Constructor
{
    public enum BrushTypes
    {
        Attach,
        Erase,
        Paint
    }
}
