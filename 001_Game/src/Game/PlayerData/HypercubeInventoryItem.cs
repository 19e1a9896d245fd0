/*
 * Builds hypercube inventory entries in one of two ways. The first reads them from a JSON node,
 * using its id, displayName, displayDescription, blueprintId, blueprintVersion, rarity and
 * quantity keys. The second takes explicit values, sets Type to HYPERCUBE, and leaves
 * DisplayDescription unset.
 */
using Game.Data.Player.Inventory;
using Game.Utils.Collections;
using SimpleJSON;
using UnityEngine;

namespace Game.PlayerData
{
    public class HypercubeInventoryItem : InventoryItem
    {
        public HypercubeInventoryItem( JSONNode data)
        {
            ModelId = data["id"].Value;
            DisplayName = data["displayName"].Value;
            DisplayDescription = data["displayDescription"].Value;
            BlueprintId = data["blueprintId"].Value;
            BlueprintVersion = data["blueprintVersion"].AsInt;
            Rarity = EnumUtils.Parse<ModelRarity>(data["rarity"].Value);
            Quantity = data["quantity"].AsInt;
        }
        
        
        public HypercubeInventoryItem(string modelId, string displayName, string blueprintId, int blueprintVersion, ModelRarity rarity, int quantity)
        {
            ModelId = modelId;
            DisplayName = displayName;
            BlueprintId = blueprintId;
            BlueprintVersion = blueprintVersion;
            Rarity = rarity;
            Quantity = quantity;
            // Type has a protected setter in the base class, so only subclasses such as this one
            // can assign it.
            Type = ModelType.HYPERCUBE;
        }
        
        public string DisplayDescription { get; private set; }
    }
}
