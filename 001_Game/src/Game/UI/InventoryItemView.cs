/*
 * Shows one inventory item as a scroll cell: a thumbnail loaded in a coroutine, an unseen marker
 * and a collection icon. Setup clears the previous state, hides the content for a null item, and
 * otherwise stores the item and tap callback. It then wires the button, sets visibility, rewrites
 * child ButtonId ids from the blueprint id and starts the thumbnail load. Because the cell may be
 * set up again before a load finishes, LoadTexture drops results that no longer match the current
 * item.
 */
using System;
using System.Collections;
using Garvotor.Localization;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Api;
using Game.Blueprints;
using Game.Data.Player.Collections;
using Game.Facades;
using Game.PlayerData;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class InventoryItemView : MonoBehaviour, ICellIndexable
    {
        public GameObject ItemGameobjectsParent;
        public Image ModelThumbnail;
        public GameObject ImgLoader;
        public GameObject UnseenImage;
        public GameObject CollectionIcon;

        /// <summary>
        /// Filled once on first use, including inactive children, then reused on each Setup.
        /// </summary>
        private ButtonId[] _buttonIds;
        
        private Action<InventoryItem> _onItemTap;
        
        private InventoryItem _item;
        private Sprite _sprite;
        
        private LabelLocalization[] _labels;

        public int CurrentIndex { get; private set; }

        public void Setup(InventoryItem item, Action<InventoryItem> onItemTap)
        {
            // Reset runs before the null check, so even an empty cell loses its old listeners and
            // sprite.
            ResetItem();
            // A null item hides all item visuals and leaves a blank cell.
            ItemGameobjectsParent.SetActive(item != null);

            if (IsDummyItem(item))
            {
                return;
            }
            
            _onItemTap = onItemTap;
            _item = item;
            GetComponent<Button>().onClick.AddListener(OnPreviewModel);
            SetupGameobjectsVisibility();
            UpdateButtonsIds();
            OnVisible();
        }

        /// <summary>
        /// Clears the cached sprite so the next OnVisible loads the texture again, and removes old
        /// listeners so one tap fires one callback.
        /// </summary>
        private void ResetItem()
        {
            _sprite = null;
            GetComponent<Button>().onClick.RemoveAllListeners();
        }

        private void SetupGameobjectsVisibility()
        {
            ModelThumbnail.gameObject.SetActive(false);
            // The collection icon appears when the player's collections report an owner collection
            // for this blueprint id.
            CollectionIcon.SetActive(BlueprintHasCollection(_item) != null);
            UnseenImage.SetActive(AbstractFacade<InventoryFacade>.Instance.IsItemUnseen(_item));
        }

        private static UserCollection BlueprintHasCollection(InventoryItem item)
        {
            return AbstractFacade<PlayerFacade>.Instance.GetCollections().GetOwnerCollectionOf(item.BlueprintId);
        }

        private static bool IsDummyItem(InventoryItem item)
        {
            return item == null;
        }

        private void OnVisible()
        {
            ImgLoader.SetActive(true);
            // _sprite was cleared by ResetItem just before, so each Setup with an item starts a
            // load.
            if (_sprite == null)
            {
                GameInstances.coroutineRunner.StartCoroutine(LoadTexture(_item.BlueprintId, _item.BlueprintVersion));
            }
        }

        public void SetScrollCellIndex(int idx)
        {
            CurrentIndex = idx;
        }

        private void UpdateButtonsIds()
        {
            if (_buttonIds == null)
            {
                _buttonIds = GetComponentsInChildren<ButtonId>(true);
            }
            
            foreach (var buttonId in _buttonIds)
            {
                // Each id is the button's ComponentId followed by the blueprint id; for example
                // "btn_" and "A1" give "btn_A1".
                buttonId.Id = buttonId.ComponentId + _item.BlueprintId;
            }
        }

        private IEnumerator LoadTexture(string blueprintId, int blueprintVersion)
        {
            var getTexture = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintTexture(blueprintId, blueprintVersion);
            
            yield return getTexture;

            // A result is ignored if the cell now holds a different item or version, so a late
            // response cannot overwrite a reused cell's thumbnail.
            if (_item == null || _item.BlueprintId != blueprintId || _item.BlueprintVersion != blueprintVersion)
            {
                yield break;
            }

            if (getTexture.Success) 
            {
                var tex = getTexture.Data;
                _sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

                // The image may already be destroyed when the load completes; the sprite is still
                // cached.
                if (ModelThumbnail != null)
                {
                    ModelThumbnail.gameObject.SetActive(true);
                    ModelThumbnail.sprite = _sprite;
                    ImgLoader.SetActive(false);
                }
            }
            else
            {
                Debug.LogErrorFormat("Error getting blueprint texture {0}: {1} - {2}", blueprintId, getTexture.ErrorCode, getTexture.ErrorMessage);
            }
        }

        private void OnPreviewModel()
        {
            _onItemTap(_item);
        }

        /// <summary>
        /// Only hides the marker; it does not change the unseen state held by the inventory facade.
        /// </summary>
        public void DisableNewItemIndicator()
        {
            UnseenImage.SetActive(false);
        }
    }
}
