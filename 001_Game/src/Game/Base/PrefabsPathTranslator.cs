/*
 * Maps lot ids and island ids to prefab resource paths through four fixed lookup tables. Lot ids
 * resolve under Prefabs/Base and island ids under Prefabs/Maps, with separate tables for the main
 * and view prefabs of a lot and for the front and back views of an island. An unknown id does not
 * throw; the method returns a "... not found" message string in place of a path, so callers cannot
 * assume the result names a prefab. A null id throws ArgumentNullException from the dictionary
 * lookup.
 */
using System.Collections.Generic;

namespace Game.Base
{
    public static class PrefabsPathTranslator
    {
        /// <summary>
        /// Shares its keys with lotsViewPrefabs; a new lot needs entries in both tables.
        /// </summary>
        private static readonly Dictionary<string, string> lotsPrefabs = new Dictionary<string, string>
        {
            { "lot1", "Lot_1" },
            { "lot2", "Lot_2" },
            { "lot3", "Lot_3" },
            { "lot4", "Lot_4" },
            { "lot5", "Lot_5" }
        };

        private static readonly Dictionary<string, string> lotsViewPrefabs = new Dictionary<string, string>
        {
            { "lot1", "Lot_1View" },
            { "lot2", "Lot_2View" },
            { "lot3", "Lot_3View" },
            { "lot4", "Lot_4View" },
            { "lot5", "Lot_5View" }
        };

        /// <summary>
        /// Shares its keys with islandsBackViewPrefabs; a new island needs entries in both tables.
        /// </summary>
        private static readonly Dictionary<string, string> islandsViewPrefabs = new Dictionary<string, string>
        {
            { "desert", "map_1" },
            { "volcano", "map_2" },
            { "underwater", "map_3" },
            { "airmail", "map_4" },
            { "jungle", "map_5" },
            { "punacats", "map_6" },
            { "aliencats", "map_7" }
        };

        private static readonly Dictionary<string, string> islandsBackViewPrefabs = new Dictionary<string, string>
        {
            { "desert", "mapBack_1" },
            { "volcano", "mapBack_2" },
            { "underwater", "mapBack_3" },
            { "airmail", "mapBack_4" },
            { "jungle", "mapBack_5" },
            { "punacats", "mapBack_6" },
            { "aliencats", "mapBack_7" }
        };

        public static string GetLotPath(string lotId)
        {
            // Example: "lot3" gives "Prefabs/Base/Lot_3", while "lot9" gives "LotId lot9 not
            // found".
            return lotsPrefabs.ContainsKey(lotId) ? "Prefabs/Base/" + lotsPrefabs[lotId] : "LotId " + lotId + " not found";
        }

        public static string GetLotViewPath(string lotId)
        {
            return lotsViewPrefabs.ContainsKey(lotId) ? "Prefabs/Base/" + lotsViewPrefabs[lotId] : "LotId " + lotId + " not found";
        }

        public static string GetIslandViewPath(string islandId)
        {
            // Example: "jungle" gives "Prefabs/Maps/map_5", and GetIslandBackViewPath gives
            // "Prefabs/Maps/mapBack_5".
            return islandsViewPrefabs.ContainsKey(islandId) ? "Prefabs/Maps/" + islandsViewPrefabs[islandId] : "IslandId " + islandId + " not found";
        }

        public static string GetIslandBackViewPath(string islandId)
        {
            return islandsBackViewPrefabs.ContainsKey(islandId) ? "Prefabs/Maps/" + islandsBackViewPrefabs[islandId] : "IslandId " + islandId + " not found";
        }
    }
}
