/*
 * An effect that changes game state when Apply is called; completed commands hand back lists of
 * these.
 */
namespace Game.Api.Effects
{
    public interface IEffect
    {
        void Apply();
    }
}
