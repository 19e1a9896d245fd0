/*
 * Names the five gameplay mechanics a challenge can use.
 */
namespace Game.Logic.Gameplay.GameModes {
    public enum GameMechanics {
        Normal,
        Leak,
        Lump,
        Storm,
        Tornado
    }
}
