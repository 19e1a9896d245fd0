/*
 * Cache entry that pairs a blueprint version, fixed at construction, with the definition saved for
 * it, which stays null until SaveBlueprint is called.
 */
using Game.GameData;

namespace Game.Blueprints {
    public class StoredBlueprint {
        public StoredBlueprint(int version) {
            Version = version;
        }

        public BlueprintDefinition BlueprintDefinition { get; private set; }
        public int Version { get; private set; }

        public void SaveBlueprint(BlueprintDefinition blueprint) {
            BlueprintDefinition = blueprint;
        }
    }
}
