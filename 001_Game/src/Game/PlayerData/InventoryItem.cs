/*
 * Holds the fields shared by every inventory entry; subclasses fix version, rarity and type
 * through protected setters, while the other members stay publicly writable.
 */
using Game.Data.Player.Inventory;
using Game.Utils.Collections;
using UnityEngine;

namespace Game.PlayerData
{
    public class InventoryItem
    {
        public string ModelId { get; set; }
        public string BlueprintId { get; set; }
        
        public int BlueprintVersion { get; protected set;}
        public ModelRarity Rarity { get; protected set; }
        public ModelType Type { get; protected set; } 
        
        public string DisplayName;
        
        public int Quantity;
        
        public int Index;

        /// <summary>
        /// Bumps the blueprint version in place, so version 3 becomes 4.
        /// </summary>
        public void IncrementVersion()
        {
            BlueprintVersion++;
        }
    }
}
