/*
 * Contract exposing the lists of gameplay mechanic and tweak definitions.
 */
using System.Collections.Generic;

namespace Game.Logic.Gameplay.GameModes.Definitions {
    public interface IGameplaySettings {
        List<IGameplayMechanicDefinition> GameplayMechanics { get; }
        List<IGameplayTweakDefinition> GameplayTweaks { get; }
    }
}
