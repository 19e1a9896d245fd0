/*
 * Bundles two shiny-model callbacks: one previews by blueprint id, collection id and popup name,
 * and the other builds by blueprint id and collection id.
 */
using System;

namespace Game.UI
{
    public class InventoryShinyModelActions
    {
        public Action<string, string, string> OnPreviewShinyModel;
        public Action<string, string> OnBuildShinyModel;

        public InventoryShinyModelActions(Action<string, string, string> onPreviewShinyModel, 
                                                   Action<string, string> onBuildShinyModel)
        {
            OnPreviewShinyModel = onPreviewShinyModel;
            OnBuildShinyModel = onBuildShinyModel;
        }

    }
}
