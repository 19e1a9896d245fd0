/*
 * Declares one method through which an object receives an IGameStateParameter.
 */
namespace Game.Logic
{
    public interface IGameStateParametrizable
    {
        void SetGameStateParameters(IGameStateParameter parameter);
    }
}
