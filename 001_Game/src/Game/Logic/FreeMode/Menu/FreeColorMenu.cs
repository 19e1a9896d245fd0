/*
 * Passes a palette rule's Colors to its item container and forwards the request to select the
 * first colour.
 */
using Game.Logic.FreeMode.FreeModeRules;
using UnityEngine;

namespace Game.Logic.FreeMode.Menu {
    public class FreeColorMenu : MonoBehaviour {

        public FreeColorItemsContainer FreeColorItems;

        public void SetupColorPalette(ColorPaletteFreeModeRule rule) {
            FreeColorItems.SetupColorPalette(rule.Colors);
        }

        public void SelectFirstOrDefault() {
            FreeColorItems.SelectFirstOrDefault();
        }
    }
}
