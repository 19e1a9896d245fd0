/*
 * Bundles two callbacks passed down to the rarity tabs: one previews a model from its blueprint
 * id, version, popup name and browsable list, and the other places a model by blueprint id.
 */
using System;
using System.Collections.Generic;

namespace Game.UI
{
    public class InventoryModelActions
    {
        public Action<string, int, string, List<PreviewItemData>> OnPreviewModel;
        public Action<string> OnModelSelectedForPlace;

        public InventoryModelActions(Action<string, int, string, List<PreviewItemData>> onPreviewModel, Action<string> onModelSelectedForPlace)
        {
            OnPreviewModel = onPreviewModel;
            OnModelSelectedForPlace = onModelSelectedForPlace;
        }

    }
}
