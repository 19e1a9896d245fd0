/*
 * One collection parsed from JSON: a list of blueprint ids plus an optional shiny blueprint.
 * Progress is not stored here: BlueprintsFound counts the ids the inventory currently holds, so it
 * changes as items arrive. HasChanges compares that count with the one MarkAsSeen saved, and Claim
 * sets the claimed flag only locally.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Facades;
using Game.Utils;
using SimpleJSON;

namespace Game.Data.Player.Collections
{
    public class UserCollection
    {
        private const string SeenKeyPrefix = "COLLECTION_SEEN_";

        public string CollectionId { get; private set; }
        public string DisplayName { get; private set; }
        public string Description { get; private set; }
        public string ResourcesUrl { get; private set; }
        public string ShinyBlueprintId { get; private set; }
        public bool Claimed { get; private set; }
        public List<string> Blueprints { get; private set; }

        public UserCollection(JSONNode data)
        {
            CollectionId = data["collectionId"].Value;
            DisplayName = data["displayName"].Value;
            Description = data["description"].Value;
            ResourcesUrl = data["resourcesUrl"].Value;
            ShinyBlueprintId = data["shinyBlueprintId"].Value;
            Claimed = data["claimed"].AsBool;
            Blueprints = new List<string>();
            // A missing array yields an empty list.
            foreach (JSONNode blueprintId in data["blueprintIds"].AsArray ?? new JSONArray())
            {
                Blueprints.Add(blueprintId.Value);
            }
        }

        public IEnumerable<string> BlueprintIds
        {
            get { return Blueprints; }
        }

        public int BlueprintsFound
        {
            // Recomputed on every read, with one inventory lookup per blueprint.
            get { return Blueprints.Count(IsFound); }
        }

        public bool IsCompleted
        {
            // An empty collection is never complete, even though 0 of 0 would match; the shiny
            // blueprint is not required.
            get { return Blueprints.Count > 0 && BlueprintsFound == Blueprints.Count; }
        }

        public bool HasChanges
        {
            // Example: 3 found against 2 last seen gives true. A collection never seen reads 0, so
            // any found blueprint counts as a change.
            get { return BlueprintsFound != GameInstances.storage.GetInt(SeenKeyPrefix + CollectionId, 0); }
        }

        public bool Contains(string blueprintId)
        {
            return Blueprints.Contains(blueprintId);
        }

        public void MarkAsSeen()
        {
            // Saves the current found count, so HasChanges stays false until that count moves.
            GameInstances.storage.SetInt(SeenKeyPrefix + CollectionId, BlueprintsFound);
        }

        public void Claim()
        {
            // Local only: nothing is sent or stored here.
            Claimed = true;
        }

        private static bool IsFound(string blueprintId)
        {
            return AbstractFacade<InventoryFacade>.Instance.GetItemByBlueprintId(blueprintId) != null;
        }
    }
}
