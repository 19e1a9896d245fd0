/*
 * Returned for unrecognised tweak names; Name is never set, so it stays null.
 */
using Game.Logic.Gameplay.GameModes.Definitions;

namespace Game.Logic.Gameplay.GameModes.Mechanics {
    public class UnknownTweak : IGameplayTweakDefinition {
        public string Name { get; private set; }
    }
}
