/*
 * Holds the mechanic and tweak definitions copied from the gameplay settings, and looks up a
 * mechanic by its enum value.
 */
using System.Collections.Generic;
using Game.Logic.Gameplay.GameModes.Definitions;

namespace Game.Logic.Gameplay.GameModes {
    public class GameplayMechanicsService {
        public List<IGameplayMechanicDefinition> MechanicDefinitions { get; private set; }
        public List<IGameplayTweakDefinition> TweaksDefinitions { get; private set; }

        /// <summary>
        /// Must run before FindMechanic reads the lists. Each call replaces both lists with fresh
        /// copies.
        /// </summary>
        public void Initialize(IGameplaySettings settings) {
            MechanicDefinitions = new List<IGameplayMechanicDefinition>();
            TweaksDefinitions = new List<IGameplayTweakDefinition>();

            settings.GameplayMechanics.ForEach(mechanic => {
                MechanicDefinitions.Add(mechanic);
            });
            settings.GameplayTweaks.ForEach(tweaks => {
                TweaksDefinitions.Add(tweaks);
            });
        }

        public IGameplayMechanicDefinition FindMechanic(GameMechanics expectedGameMechanic) {
            // List.Find returns the first match, or null when no definition has that name.
            return MechanicDefinitions.Find(mechanic => mechanic.Name.Equals(expectedGameMechanic));
        }
    }
}
