/*
 * Preloads blueprint thumbnail textures and invokes a callback once all of them are ready. The
 * static entry point gathers identifiers (blueprint id, version, thumbnail URL) from an island's
 * completed stages. It then builds a loader holding those identifiers and the callback, and starts
 * a coroutine. That coroutine requests each thumbnail from BlueprintsManager and waits for every
 * result. Other helpers build the same kind of list from productive base spots or from common
 * inventory items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Utils;
using Game.Data.Player.Base;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.PlayerData;
using Game.Utils;

namespace Game.Blueprints
{
    public class BlueprintsLoader
    {
        /// <summary>
        /// Identifiers whose thumbnails are fetched; set once by the constructor.
        /// </summary>
        List<StageBlueprintData> _identifiers;
        /// <summary>
        /// Invoked once by Cache after every thumbnail result reports done.
        /// </summary>
        Action _callback;

        BlueprintsLoader(List<StageBlueprintData> identifiers, Action callback)
        {
            _identifiers = identifiers;
            _callback = callback;
        }

        public static void CacheIslandBlueprints(string islandId, Action callback)
        {
            List<StageBlueprintData> identifiers = GetIslandBlueprintsIdentifiers(islandId);
            new BlueprintsLoader(identifiers, callback).CacheThumbnailBlueprints();
        }
        
        #region Cache Blueprints

        private void CacheThumbnailBlueprints()
        {
            CoroutineRunner.Instance.StartCoroutine(Cache(_identifiers, GetThumbnailTexture));
        }

        AsyncResult<UnityEngine.Texture2D> GetThumbnailTexture(StageBlueprintData identifier)
        {
            return BlueprintsManager.Instance.GetBlueprintThumbnail(
                identifier.BlueprintId,
                identifier.Version, identifier.ThumnailUrl);
        }

        /// <summary>
        /// All requests are issued before any waiting, so they can be in flight together. The loop
        /// then yields one frame at a time until the number of done results equals the total. With
        /// an empty list the loop is skipped and the callback runs without yielding.
        /// </summary>
        IEnumerator Cache(List<StageBlueprintData> identifiers, Func<StageBlueprintData, AsyncResult<UnityEngine.Texture2D>> getTextureForIdentifier)
        {
            List<AsyncResult<UnityEngine.Texture2D>> results = new List<AsyncResult<UnityEngine.Texture2D>>();
            foreach (var identifier in identifiers)
            {
                AsyncResult<UnityEngine.Texture2D> result = getTextureForIdentifier(identifier);
                results.Add(result);
            }
            while (results.Count > results.Count(result => result.IsDone))
            {
                yield return null;
            }
            _callback();
        }

        #endregion

        #region Stage parser

        static List<StageBlueprintData> GetIslandBlueprintsIdentifiers(string islandId)
        {
            // Only stages whose state is Completed contribute an identifier.
            return Facades.MapFacade.Instance.GetIsland(islandId).Stages
                .Where(stage => stage.State == StageState.Completed)
                .Select(GetIdentifier)
                .ToList();
        }

        static List<StageBlueprintData> GetBaseBuildingIdentifiers()
        {
            return BaseFacade.Instance.GetSpots()
                .Where(spot => spot.State == SpotState.Productive)
                .Select(GetIdentifier)
                .ToList();
        }

        static List<StageBlueprintData> GetInventoryIdentifiers()
        {
            List<InventoryItem> items = InventoryFacade.Instance.GetItems();
            // Puts items with quantity above zero ahead of those at zero, and orders each group by
            // descending Index. For example, (Quantity 0, Index 5) and (Quantity 2, Index 1) sort
            // with the Index 1 item first.
            items.Sort((a, b) =>
                ((a.Quantity == 0 && b.Quantity == 0) || (a.Quantity > 0 && b.Quantity > 0)
                    ? a.Index > b.Index ? -1 : 1
                    : a.Quantity > 0 ? -1 : 1));
            List<InventoryItem> commonItems = new List<InventoryItem>();
            // Keeps at most the first nine common items in that order; fewer common items give a
            // shorter list.
            commonItems.AddRange(items.Where(item => item.Rarity == ModelRarity.COMMON).Take(9));
            return commonItems.Select(GetIdentifier).ToList();
        }

        static StageBlueprintData GetIdentifier(Stage stage)
        {
            return new StageBlueprintData(stage.BlueprintId, stage.BlueprintVersion, stage.thumbnailUrl);
        }


        /// <summary>
        /// Spots and inventory items have no thumbnail URL here, so their identifiers carry null.
        /// </summary>
        static StageBlueprintData GetIdentifier(Spot spot)
        {
            return new StageBlueprintData(spot.BlueprintId, spot.BlueprintVersion, null);
        }

        static StageBlueprintData GetIdentifier(InventoryItem item)
        {
            return new StageBlueprintData(item.BlueprintId, item.BlueprintVersion, null);
        }

        #endregion
    }
}
