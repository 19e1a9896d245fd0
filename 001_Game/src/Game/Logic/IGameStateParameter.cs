/*
 * Empty marker interface, used as the parameter type of IGameStateParametrizable.
 */
namespace Game.Logic
{
    public interface IGameStateParameter
    {
    }
}
