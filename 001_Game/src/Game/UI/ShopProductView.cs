/*
 * Card for one shop product. Setup stores the product and the buy callback, and suffixes every
 * child ButtonId with the product id. It fills the quantity label, plus the localized cost label
 * when a cost is known, and picks a thumbnail by cycling through the currency's sprite array with
 * the 1-based index. The buy button passes the stored product back to the callback.
 */
using Garvotor.UI;
using Garvotor.Utils;
using Game.Shop.Products;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Garvotor.Localization;

namespace Game.UI
{
    public class ShopProductView : MonoBehaviour
    {
        public Button BtnBuy;
        public Image Thumb;
        public Image ButtonHCIcon;

        public Sprite[] SoftCurrencySprites;
        public Sprite[] HardCurrencySprites;

        Action<ShopProduct> _onBuy;
        ShopProduct _product;

        public void Setup(int index, ShopProduct product, Action<ShopProduct> onBuy)
        {
            _product = product;
            _onBuy = onBuy;
            UpdateButtonsIds();

            var data = new Dictionary<string, object>();
            data.Add("quantity", product.Quantity);
            BtnBuy.onClick.AddListener (OnBuy);

            // The cost key is added only when LocalizedCost exists; otherwise the label template
            // gets no cost.
            if (product.LocalizedCost != null)
            {
                data.Add("cost", product.LocalizedCost.FormattedValue);
            }
            
            LocalizationHelper.RefreshTemplateLabels(gameObject, data);
            Thumb.sprite = product.Item == ProductItem.SoftCurrency ? GetSoftCurrencySprite(index) : GetHardCurrencySprite(index);
            Thumb.SetNativeSize();
            // The icon is shown only for soft-currency products.
            ButtonHCIcon.gameObject.SetActive(product.Item == ProductItem.SoftCurrency);
        }

        private Sprite GetHardCurrencySprite(int index)
        {
            // Wraps around the array. With 3 sprites, index 4 gives (4-1)%3 = 0, the first sprite.
            // The array must not be empty.
            int spriteIndex = (index - 1) % HardCurrencySprites.Length;
            return HardCurrencySprites[spriteIndex];
        }

        private Sprite GetSoftCurrencySprite(int index)
        {
            int spriteIndex = (index - 1) % SoftCurrencySprites.Length;
            return SoftCurrencySprites[spriteIndex];
        }

        private void UpdateButtonsIds()
        {
            // Passing true includes inactive children, so hidden buttons get ids as well.
            ButtonId[] buttonIdComponents = GetComponentsInChildren<ButtonId>(true);
            foreach (var buttonIdComponentToSettle in buttonIdComponents)
            {
                string componentId = buttonIdComponentToSettle.ComponentId;
                // For example, ComponentId buy_ with product id gems1 yields buy_gems1.
                buttonIdComponentToSettle.Id = componentId + _product.Id;
            }
        }

        string GetIcon (int index, ProductItem item)
        {
            string res = item == ProductItem.SoftCurrency ? "ShopCoin0{0}" : "ShopGem0{0}";
            // The index is capped at 3 for coins and 6 for gems, so coin index 5 gives ShopCoin03.
            res = string.Format (res, Math.Min(index, item == ProductItem.SoftCurrency ? 3 : 6));
            return res;
        }

        void OnBuy()
        {
            _onBuy.Invoke(_product);
        }
    }
}
