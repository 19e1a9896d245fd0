/*
 * Contract for one gameplay mechanic's name, extra time percent and probability.
 */
namespace Game.Logic.Gameplay.GameModes.Definitions {
    public interface IGameplayMechanicDefinition {
        GameMechanics Name { get; }
        int ExtraTimePercent { get; }
        int Probability { get; }
    }
}
