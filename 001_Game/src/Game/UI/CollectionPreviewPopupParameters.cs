/*
 * Carries the collection to show and the callbacks CollectionPreviewPopup invokes for
 * inventory-model preview, shiny-model preview and building the shiny.
 */
using System;
using System.Collections.Generic;
using Garvotor.UI;
using Game.Data.Player.Collections;
using Game.PlayerData;
using UnityEngine;

namespace Game.UI
{
    public class CollectionPreviewPopupParameters : UIPopupParameters
    {
        public UserCollection UserCollection;
        public Action<string, int, string, List<PreviewItemData>> onPreviewInventoryModel;
        public Action<string, string, string> onPreviewShinyModel;
        public Action<string, string> onBuildShiny;
    }
}
