/*
 * Downloads or caches the textures for every distinct blueprint held in the inventory. Update
 * first clears stored textures when BlueprintsManager reports that the cache needs an update, then
 * refreshes the cache version file. It then collects distinct (id, version) pairs and raises the
 * task weight in proportion to their count before requesting the blueprints by id. Progress
 * follows that request while it exists, and the outcome is only logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Utils;
using Game.Blueprints;
using Game.Facades;
using Game.GameData;
using Game.PlayerData;
using Game.Utils;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace Game.Loading
{
    public class CacheBlueprintsLoadingTask : LoadingTask
    {
        public CacheBlueprintsLoadingTask(float weight = DefaultWeight) : base(weight)
        {
        }

        /// <summary>
        /// Reads 0 until Update assigns result; after that it follows the async request instead of
        /// the base class's completed-or-not value.
        /// </summary>
        public override float Progress {
            get { return result != null ? result.Progress : 0f; }
        }

        private MapFacade MapFacade {
            get { return MapFacade.Instance; }
        }

        private InventoryFacade InventoryFacade {
            get { return InventoryFacade.Instance; }
        }

        protected override IEnumerator Update()
        {
            if (MonoBehaviourSingleton<BlueprintsManager>.Instance.NeedTextureCacheUpdate()) {
                MonoBehaviourSingleton<BlueprintsManager>.Instance.ClearStoredTextures();
            }
            
            MonoBehaviourSingleton<BlueprintsManager>.Instance.UpdateCacheVersionFile();
            List<Tuple<string, int>> blueprintsIdentifiers = GetBlueprintsIdentifiers();
            
            // Example: 30 distinct blueprints add 10, so a default weight of 1 becomes 11.
            Weight += blueprintsIdentifiers.Count / 3f;
            // Only the ids are sent, so two pairs that differ only by version produce the same id
            // twice in this list.
            result = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprints(
                blueprintsIdentifiers.Select(tuple => tuple.Item1).ToList());

            yield return result;

            if (result.Success) {
                Debug.LogFormat("{0} blueprint textures in cache", result.Data);
            } else {
                Debug.LogErrorFormat("Error caching blueprints textures: {0} - {1}",
                    result.ErrorCode, result.ErrorMessage);
            }
        }

        private List<Tuple<string, int>> GetBlueprintsIdentifiers()
        {
            // Distinct relies on Tuple value equality, so items sharing both id and version count
            // once.
            return GetInventoryBlueprints().Distinct().ToList();
        }

        private IEnumerable<Tuple<string, int>> GetInventoryBlueprints()
        {
            return InventoryFacade.GetItems().Select(GetIdentifier);
        }

        private Tuple<string, int> GetIdentifier(InventoryItem item)
        {
            return new Tuple<string, int>(item.BlueprintId, item.BlueprintVersion);
        }

        /// <summary>
        /// Shared by Update, which assigns it, and Progress, which reads it.
        /// </summary>
        private AsyncResult<List<BlueprintDefinition>> result;
    }
}
