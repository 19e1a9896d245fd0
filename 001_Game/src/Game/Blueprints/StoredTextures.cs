/*
 * Static, process-wide set of blueprint ids whose texture has been recorded; only the presence of
 * a key matters, since the stored value is always true and no entry is ever removed.
 */
using System.Collections.Generic;

namespace Game.Blueprints {
    public class StoredTextures {
        private static Dictionary<string, bool> _textures;

        private static Dictionary<string, bool> Textures {
            get { return _textures ?? (_textures = new Dictionary<string, bool>()); }
        }

        public static bool Has(string blueprintId) {
            return Textures.ContainsKey(blueprintId);
        }

        public static void SaveHasTexture(string blueprintId) {
            Textures[blueprintId] = true;
        }
    }
}
