/*
 * Marks the gameplay kind of IModelsUsher, adding no members of its own.
 */
namespace Game.Logic.Gameplay.Constructor
{
    public interface IGameplayModelsUsher : IModelsUsher
    {
    }
}
