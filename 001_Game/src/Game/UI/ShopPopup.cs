/*
 * Shop popup that lists hard- and soft-currency products. Awake creates a ShopPopupHelper that
 * shows its buttons, adds a non-interactive MainHUD copy, and logs a shop-view event. Init starts
 * a coroutine that fetches gem products and then coin products, sorts each list by quantity, and
 * spawns one view per product into the grid for its currency. Buying logs an intent event and runs
 * the purchase coroutine. Closing removes the helper's buttons.
 */
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Shop;
using Game.Shop.Products;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Button = UnityEngine.UI.Button;
using Game.Metrics;
using Game.Utils;
using Game.Facades;
using Garvotor.Game.UI;
using UnityEngine.Assertions;

namespace Game.UI
{
    public class ShopPopup : UIPopup
    {
        public const string POPUP_NAME = "ShopPopup";

        public Transform HCGrid;
        public Transform SCGrid;
        public Transform MainHUDContainer;

        /// <summary>
        /// Holds every spawned product view, gems first and then coins. It is recreated on each
        /// fill.
        /// </summary>
        List<GameObject> productsViews;

        private ShopPopupHelper shopHelper;

        public override Transform GetContainer()
        {
            return Garvotor.Utils.MonoBehaviourSingleton<Garvotor.UI.UIManager>.Instance.frontContainer;
        }

        protected override void OnPopupAwake()
        {
            Debug.Log("Show shop");
            shopHelper = new ShopPopupHelper();
            shopHelper.ShowButtons();

            // The HUD copy has all interaction disabled, so it only displays values.
            InstantiateMainHUD();
            
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_VIEW_SHOP, MetricsDataGenerator.DataForViewShop());
        }
        
        private void InstantiateMainHUD()
        {
            GameObject mainHud = Instantiate(AssetsManager.LoadPrefab("Prefabs/Common/MainHUD"), MainHUDContainer);
            mainHud.GetComponent<MainHUD>().DisableAllInteraction();
        }

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            // Started before base init runs, so products appear only after their async requests
            // finish.
            StartCoroutine(FillProducts());
            base.OnPopupInit(parameters);
        }

        IEnumerator FillProducts()
        {
            productsViews = new List<GameObject>();

            var gemsProductAsync = AbstractFacade<ShopFacade>.Instance.GetGemsProducts();
            // Coins are requested only after the gem request ends. A failed request skips just its
            // own list.
            yield return gemsProductAsync;
            if (gemsProductAsync.Success)
            {
                List<ShopProduct> gemsProductList = gemsProductAsync.Data;
                gemsProductList.Sort(delegate (ShopProduct x, ShopProduct y)
                {
                    // Sorts ascending by quantity. For example, quantities 500, 100, 1000 become
                    // 100, 500, 1000 and get view indexes 1, 2, 3.
                    return x.Quantity - y.Quantity;
                });
                for (int i = 0; i < gemsProductList.Count; i++)
                {
                    // The index is 1-based and restarts at 1 for coins; the view uses it to pick a
                    // sprite.
                    productsViews.Add(CreateShopProductView(i + 1, gemsProductList[i]));
                }
            }

            var coinsProductAsync = AbstractFacade<ShopFacade>.Instance.GetCoinsProducts();
            yield return coinsProductAsync;
            if (coinsProductAsync.Success)
            {
                List<ShopProduct> coinProductList = coinsProductAsync.Data;
                coinProductList.Sort(delegate (ShopProduct x, ShopProduct y)
                {
                    return x.Quantity - y.Quantity;
                });
                for (int i = 0; i < coinProductList.Count; i++)
                {
                    productsViews.Add(CreateShopProductView(i + 1, coinProductList[i]));
                }
            }
        }

        GameObject CreateShopProductView(int index, ShopProduct product)
        {
            GameObject gameObject = Object.Instantiate(AssetsManager.LoadPrefab("Prefabs/Popups/Shop/ShopProduct"));
            if (product.Item == ProductItem.SoftCurrency)
            {
                // Soft-currency products go to SCGrid; every other item type goes to HCGrid.
                gameObject.transform.SetParent(SCGrid);
            }
            else
            {
                gameObject.transform.SetParent(HCGrid);
            }
            // SetParent keeps world scale by default, so the local scale is reset to one after
            // reparenting.
            gameObject.transform.localScale = Vector3.one;

            ShopProductView prodView = gameObject.GetComponent<ShopProductView>();
            prodView.Setup(index, product, OnBuyProduct);

            return gameObject;
        }

        private void OnBuyProduct(ShopProduct product)
        {
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_SH_BUY_ITEM_INTENT, MetricsDataGenerator.DataForBuyingShopProductIntent(product.Id, product.Quantity, product.Cost.Currency, product.Cost.Value));

            StartCoroutine(BuyProduct(product));
        }

        IEnumerator BuyProduct(ShopProduct product) 
        {
            var result = AbstractFacade<ShopFacade>.Instance.Buy (product);
            yield return result;

            // A failure with error code cancel shows nothing; any other failure shows the purchase
            // error.
            if (!result.Success && result.ErrorCode != "cancel") 
            {
                MessagePopup.Show ("ERROR", "ERROR_PURCHASE");
            }
        }

        protected override void OnPopupClosed()
        {
            Debug.Log("Hide shop");
            shopHelper.RemoveButtons();
            
            base.OnPopupClosed();
        }

        public override void OnAndroidBackKey()
        {
            ClosePopup(UIPopupResult.CANCEL);
        }
    }
}
