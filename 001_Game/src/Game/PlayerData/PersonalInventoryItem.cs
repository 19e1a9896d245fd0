/*
 * Builds personal inventory entries, turning JSON availability into a quantity of one or zero and
 * reusing the blueprint id as the model id.
 */
using Game.Data.Player.Inventory;
using Game.Utils.Collections;
using SimpleJSON;
using UnityEngine;

namespace Game.PlayerData
{
    public class PersonalInventoryItem : InventoryItem
    {
        /// <summary>
        /// A true available flag yields quantity 1 and false yields 0, while the display name
        /// starts empty.
        /// </summary>
        public PersonalInventoryItem(JSONNode data) : this(
            data["blueprintId"].Value,
            data["blueprintVersion"].AsInt,
            string.Empty,
            data["available"].AsBool ? 1 : 0)
        {
        }

        public PersonalInventoryItem(string blueprintId, int blueprintVersion, string displayName, int quantity = 1)
        {
            this.ModelId = blueprintId;
            this.BlueprintId = blueprintId;
            this.DisplayName = displayName;
            this.BlueprintVersion = blueprintVersion;
            Rarity = ModelRarity.PERSONAL;
            Quantity = quantity;
            Type = ModelType.PERSONAL;
        }
    }
}
