/*
 * Immutable bundle of what a gameplay state needs on entry: the state it was left from, the
 * challenge and blueprint to play, the selected gameplay mechanic and an optional list of mode
 * definitions. All properties have private setters, so the constructor fixes every value.
 */
using Game.GameData;
using Game.Logic.Gameplay.GameModes.Definitions;
using System.Collections.Generic;

namespace Game.Logic
{
    public class GameStateGamePlayParameters : IGameStateParameter
    {
        public GameState FromState { get; private set; }
        public ChallengeDefinition ChallengeDefinition { get; private set; }
        public BlueprintDefinition BlueprintDefinition { get; private set; }
        public IGameplayMechanicDefinition SelectedGameplayMechanicDefinition { get; private set; }
        public List<IGameplayMechanicDefinition> GameModeDefinitons { get; private set; }

        public GameStateGamePlayParameters(GameState fromState, ChallengeDefinition challenge, BlueprintDefinition blueprint, IGameplayMechanicDefinition selectedGameplayMechanicDefinition, List<IGameplayMechanicDefinition> gameModeDefinitions = null)
        {
            ChallengeDefinition = challenge;
            BlueprintDefinition = blueprint;
            SelectedGameplayMechanicDefinition = selectedGameplayMechanicDefinition;
            // Null when the caller omits the list; the reference is kept as passed, not copied.
            GameModeDefinitons = gameModeDefinitions;
            FromState = fromState;
        }
    }
}
