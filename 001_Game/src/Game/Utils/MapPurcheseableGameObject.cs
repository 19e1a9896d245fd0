/*
 * Base for buyable clickable map objects: when the player lacks a currency, it shows the
 * no-currency popup for "cubes" or "gems", and opens the shop popup only if the player answers OK.
 * SetLayer does nothing here unless a subclass overrides it.
 */
using Garvotor.UI;
using Garvotor.Utils;
using Game.UI;
using UnityEngine;

namespace Game.Utils
{
    public class MapPurcheseableGameObject : ClickeableGameObject
    {
        public virtual void SetLayer(int layer)
        {
        }

        protected void ShowMessagePopupNoCoins(bool showHypercube = true)
        {
            ShowMessagePopupNoCurrency("cubes", showHypercube);
        }

        protected void ShowMessagePopupNoGems()
        {
            ShowMessagePopupNoCurrency("gems", false);
        }

        protected void ShowMessagePopupNoCurrency(string currency, bool showHypercube)
        {
            NoMoreCurrencyPopup.Show(currency, showHypercube, delegate (UIPopup popup, UIPopupResult res)
            {
                if (res == UIPopupResult.OK)
                    OpenShopScreen();
            });
        }

        private void OpenShopScreen()
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("ShopPopup");
        }
    }
}
