/*
 * Level challenge definition for tutorials, built exactly like its base with the same three
 * arguments.
 */
using Game.GameData;

namespace Game.Logic.Gameplay.GameModes {
    public class TutorialChallengeDefinition : LevelChallengeDefinition {
        public TutorialChallengeDefinition(string displayName, string blueprintId, int blueprintVersion)
            : base(displayName, blueprintId, blueprintVersion) {
        }
    }
}
