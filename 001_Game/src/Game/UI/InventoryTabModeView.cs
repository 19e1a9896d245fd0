/*
 * Serializable pairing of a tab with its selected and unselected visuals.
 */
using System;
using UnityEngine;

namespace Game.UI
{
    [Serializable]
    public class InventoryTabModeView
    {
        public InventoryTabModesContainer.TabMode TabMode;
        public GameObject ActiveAsset;
        public GameObject InactiveAsset;
    }
}
