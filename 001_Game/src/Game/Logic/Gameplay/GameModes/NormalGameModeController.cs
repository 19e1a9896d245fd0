/*
 * Game mode controller that adds nothing to the base behaviour and only supplies its two
 * background colors, a light cyan and a dark blue.
 */
using Garvotor.Utils;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes.Definitions;
using UnityEngine;

namespace Game.Logic.Gameplay.GameModes {
    public class NormalGameModeController : GameModeControllerBase {
        public NormalGameModeController(GameVoxelConstructor constructor, IGameplayMechanicDefinition definition) : base(constructor, definition) {
        }

        public override Color[] BackgroundColors {
            get { return new[] { ColorUtils.Create(57, 238, 247), ColorUtils.Create(0, 54, 146) }; }
        }
    }
}
