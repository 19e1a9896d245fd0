/*
 * Spawns one colour button per palette entry under ColorItemsContainer from a prefab. Choosing a
 * colour sends it to the free-mode constructor, tints PaintIcon, marks that item and clears every
 * other, so only one stays selected after each choice.
 */
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Logic.FreeMode.FreeModeRules;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Logic.FreeMode.Menu {
    public class FreeColorItemsContainer : MonoBehaviour {
        public Transform ColorItemsContainer;
        public Image PaintIcon;

        private List<FreeColorItemView> _items;

        public void SetupColorPalette(string[] palette) {

            _items = new List<FreeColorItemView>();
            foreach (string color in palette) {
                GameObject item = GameObject.Instantiate(AssetsManager.LoadPrefab("Prefabs/Screens/FreeMode/ListColorItem"), ColorItemsContainer);
                item.GetComponent<FreeColorItemView>().SetupInfo(color, this);
                _items.Add(item.GetComponent<FreeColorItemView>());
            }
        }

        public void OnColorSelected(FreeColorItemView item) {
            // GetGameStateFreeMode casts with as, so this line works only while GameLogic is in
            // the FreeMode state.
            GameLogic.Instance.GetGameStateFreeMode().Constructor.SetColorSelected(item.Color);
            this.PaintIcon.color = ColorUtils.HexToColor(item.Color);

            item.Select(true);
            foreach (FreeColorItemView listItem in _items) {
                if(listItem != item){
                    listItem.Select(false);
                }
            }
        }

        public void SelectFirstOrDefault() {
            // Needs SetupColorPalette to have run with at least one colour first; an empty or
            // unset list makes this index throw.
            this.OnColorSelected(_items[0]);
        }

    }
}
