/*
 * Contract for a gameplay tweak definition identified by its name.
 */
namespace Game.Logic.Gameplay.GameModes.Definitions {
    public interface IGameplayTweakDefinition {
        string Name { get; }
    }
}
