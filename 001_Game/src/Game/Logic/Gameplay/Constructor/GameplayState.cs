/*
 * Names the phases a gameplay session can be in.
 */
namespace Game.Logic.Gameplay.Constructor
{
    public enum GameplayState
    {
        None,
        Starting,
        Playing,
        Paused,
        Finishing,
        Won,
        Lost,
        Restarting
    }
}
