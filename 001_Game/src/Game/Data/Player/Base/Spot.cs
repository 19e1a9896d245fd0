/*
 * Leaf of the base: a spot inside a patch that is either empty (None) or holds a model
 * (Productive). The constructor fills the model fields only when the JSON has a model with a
 * blueprint id. PlaceItem and RemoveItem change them later and raise placedItem and removedItem,
 * which PlayerBase relays. A spot counts as locked whenever its patch is locked or not yet active.
 */
using System;
using Game.Data.Player.Inventory;
using Game.PlayerData;
using Game.Utils.Collections;
using SimpleJSON;

namespace Game.Data.Player.Base
{
    public class Spot
    {
        public event EventHandler<EventArgs> placedItem;
        public event EventHandler<EventArgs> removedItem;

        public string Id { get; private set; }
        public bool IsShiny { get; private set; }
        public Patch Patch { get; private set; }
        public SpotState State { get; private set; }
        public string BlueprintId { get; private set; }
        public int BlueprintVersion { get; private set; }
        public string DisplayName { get; private set; }
        public ModelRarity Rarity { get; private set; }
        public ModelType Type { get; private set; }

        public Spot(Patch patch, JSONNode data)
        {
            Patch = patch;
            Id = data["id"].Value;
            IsShiny = data["shiny"].AsBool;
            var model = data["model"];
            // A model without a blueprint id counts as empty, and the model fields keep their
            // defaults.
            if (model == null || string.IsNullOrEmpty(model["blueprintId"].Value))
            {
                State = SpotState.None;
                return;
            }
            State = SpotState.Productive;
            BlueprintId = model["blueprintId"].Value;
            BlueprintVersion = model["blueprintVersion"].AsInt;
            DisplayName = model["displayName"].Value;
            // A missing type means HYPERCUBE; any other text is parsed ignoring case.
            Type = string.IsNullOrEmpty(model["type"].Value) ? ModelType.HYPERCUBE : EnumUtils.Parse<ModelType>(model["type"].Value, true);
            // Rarity depends on the type just parsed: a PERSONAL model always gets PERSONAL rarity
            // whatever its rarity text says; other models use the JSON rarity, or COMMON when it
            // is absent.
            Rarity = Type == ModelType.PERSONAL ? ModelRarity.PERSONAL
                : string.IsNullOrEmpty(model["rarity"].Value) ? ModelRarity.COMMON : EnumUtils.Parse<ModelRarity>(model["rarity"].Value, true);
        }

        public bool IsProductive
        {
            get { return State == SpotState.Productive; }
        }

        public bool IsIdle
        {
            get { return State == SpotState.None; }
        }

        public bool IsLocked
        {
            // An inactive patch locks its spots even when no lock applies.
            get { return Patch.IsLocked || !Patch.IsActive; }
        }

        public void PlaceItem(InventoryItem item)
        {
            BlueprintId = item.BlueprintId;
            BlueprintVersion = item.BlueprintVersion;
            DisplayName = item.DisplayName;
            Rarity = item.Rarity;
            Type = item.Type;
            State = SpotState.Productive;
            // Raised after every field is set, so handlers read the new model.
            if (placedItem != null)
                placedItem(this, EventArgs.Empty);
        }

        public void RemoveItem()
        {
            // Rarity and Type keep their last values; only the id, version and name are cleared.
            BlueprintId = null;
            BlueprintVersion = 0;
            DisplayName = null;
            State = SpotState.None;
            if (removedItem != null)
                removedItem(this, EventArgs.Empty);
        }
    }
}
