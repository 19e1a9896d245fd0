/*
 * Grid cell for one collection entry. A null item means the entry is not owned: SetupItem then
 * shows an empty placeholder, and a tap opens an info tooltip. An owned item shows its rarity
 * icon, and its blueprint thumbnail is loaded by a coroutine on a shared runner; a tap passes the
 * item to the callback. The tooltip side depends on the index set through SetScrollCellIndex.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Utils;
using Game.Blueprints;
using Game.UI.Utils;
using UnityEngine;
using UnityEngine.UI;
using Game.Utils;
using Game.PlayerData;
using System;

namespace Game.UI {

  public class CollectionModelItemView: MonoBehaviour, ICellIndexable
  {
    public GameObject EmptyImage;
    public Image Thumb;
    public GameObject ImgLoader;
    public GameObject ItemGameobjectsParent;
    public Image RarityImage;
    public Button ItemBtn;
    public List<Sprite> RarityIcons;
    public Image RarityIcon;

    public int CurrentIndex { get; private set; }

    private Sprite _sprite;
    private bool _loadingSprite;
    private InventoryItem _item;
    private Action<InventoryItem> _onItemTap;

    public void SetupItem(InventoryItem item, Action<InventoryItem> onItemTap) {
      _item = item;
      _onItemTap = onItemTap;
      // The listener is added on every SetupItem call, and OnItemClicked reads the stored _item
      // and callback at tap time.
      ItemBtn.onClick.AddListener(OnItemClicked);
      if (IsItemOnInventory()) {
        SetupExistingItem();
      } else {
          SetupNonExistingItem();
      }
    }

    private void SetupNonExistingItem() {
        EmptyImage.SetActive(true);
        RarityImage.gameObject.SetActive(false);
        ImgLoader.SetActive(false);
        Thumb.gameObject.SetActive(false);
    }

    private void SetupExistingItem() {
        EmptyImage.SetActive(false);
        ItemGameobjectsParent.SetActive(IsItemOnInventory());
        if (!IsItemOnInventory())
            return;
        // Resetting the loading flag and cached sprite makes OnVisible start a fresh texture load
        // for this item.
        _loadingSprite = false;
        _sprite = null;
        SetRarityImageColor();
        OnVisible();
    }

    private void SetRarityImageColor() {
      RarityImage.gameObject.SetActive(true);
      // A rarity value past the end of RarityIcons falls back to the first icon. For example, with
      // 3 icons, rarity 5 uses index 0.
      RarityIcon.sprite = (int)_item.Rarity < RarityIcons.Count ? RarityIcons[(int)_item.Rarity] : RarityIcons[0];
    }

    private void OnVisible() {
      ImgLoader.SetActive(true);
      Thumb.gameObject.SetActive(false);
      // The flag stops a second load from starting while one is running. A cached sprite is shown
      // without loading.
      if (!_loadingSprite) {
        if (_sprite != null) {
          Thumb.gameObject.SetActive(true);
        } else {
          _loadingSprite = true;
          // The coroutine runs on the shared runner rather than on this cell, which is why
          // LoadTexture checks Thumb before using it.
          GameInstances.coroutineRunner.StartCoroutine(LoadTexture(_item.BlueprintId, _item.BlueprintVersion));
        }
      }
    }

    void OnItemClicked() {
      if (IsItemOnInventory()) {
        _onItemTap(_item);
      } else {
        ShowTooltip();
      }
    }

    private void ShowTooltip() {
        // Indices 0, 3, 6 and so on get TOP_LEFT; every other index gets TOP_RIGHT.
        var toolTipPosition = CurrentIndex % 3 == 0 ? InfoTooltip.Views.TOP_LEFT : InfoTooltip.Views.TOP_RIGHT;
        // The tooltip is parented four levels above this cell and anchored to it with a fixed
        // offset.
        InfoTooltip.Create(transform.parent.parent.parent.parent, transform, toolTipPosition, "collections", new Vector3(100,-80, 0));
    }

    private IEnumerator LoadTexture(string blueprintId, int blueprintVersion) {
      var getTexture = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintTexture(blueprintId, blueprintVersion);
      yield return getTexture;
      if (getTexture.Success) {
        var texture = getTexture.Data;
        // The sprite covers the whole texture with its pivot at the centre.
        _sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

        // Unity's null check on Thumb returns true once the component has been destroyed, so a
        // load that finishes late is skipped.
        if (this.Thumb != null) {
          Thumb.sprite = _sprite;
          Thumb.gameObject.SetActive(true);
          ImgLoader.SetActive(false);
        }
      } else {
        // On failure, _loadingSprite stays true and the loader stays visible, so OnVisible will
        // not start another load.
        Debug.LogErrorFormat("Error getting blueprint texture {0}: {1} - {2}", blueprintId, getTexture.ErrorCode, getTexture.ErrorMessage);
      }
    }

    private bool IsItemOnInventory() {
        return _item != null;
    }

    public void SetScrollCellIndex(int idx) {
      CurrentIndex = idx;
    }
  }
}
