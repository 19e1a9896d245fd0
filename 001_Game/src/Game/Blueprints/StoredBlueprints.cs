/*
 * Process-wide static cache of blueprints keyed by blueprint id, where each entry holds a version
 * and an optional saved definition. The dictionary is created on first access and shared by every
 * caller. Unknown ids read as version 0 and a null definition.
 */
using System.Collections.Generic;
using Game.GameData;

namespace Game.Blueprints {
    public class StoredBlueprints {
        private static Dictionary<string, StoredBlueprint> _storedVersionsByBlueprintId;

        private static Dictionary<string, StoredBlueprint> StoredVersionsByBlueprintId {
            get {
                return _storedVersionsByBlueprintId ??
                       (_storedVersionsByBlueprintId = new Dictionary<string, StoredBlueprint>());
            }
        }

        public static int GetStoredVersion(string blueprintId) {
            return StoredVersionsByBlueprintId.ContainsKey(blueprintId)
                    ? StoredVersionsByBlueprintId[blueprintId].Version : 0;
        }

        public static void SetStoredVersion(string blueprintId, int savedVersion) {
            // Replaces the whole entry, so any definition saved earlier for this id is dropped.
            StoredVersionsByBlueprintId[blueprintId] = new StoredBlueprint(savedVersion);
        }

        public static BlueprintDefinition GetBlueprint(string blueprintId) {
            return StoredVersionsByBlueprintId.ContainsKey(blueprintId)
                    ? StoredVersionsByBlueprintId[blueprintId].BlueprintDefinition : null;
        }

        public static void SaveBlueprint(string blueprintId, BlueprintDefinition blueprint) {
            if (!StoredVersionsByBlueprintId.ContainsKey(blueprintId)) {
                // A new entry takes the blueprint's version, but an existing entry keeps its own;
                // e.g. after SetStoredVersion(id, 3), saving a version-5 blueprint leaves the
                // version at 3.
                StoredVersionsByBlueprintId[blueprintId] = new StoredBlueprint(blueprint.Version);
            }

            StoredVersionsByBlueprintId[blueprintId].SaveBlueprint(blueprint);
        }
    }
}
