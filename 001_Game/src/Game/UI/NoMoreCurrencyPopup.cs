/*
 * Tells the player they have run out of a currency and offers a hypercube option when asked. Show
 * packs the currency name and the hypercube flag into parameters. On init the currency picks the
 * localized message and which icon is shown, and the hypercube button closes the popup and starts
 * a random level that returns to the home state.
 */
using Game.Localization;
using Game.Logic;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Facades;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class NoMoreCurrencyPopupParameters : UIPopupParameters
    {
        /// <summary>
        /// Expected to match one of the currency constants, because it selects both the text key
        /// and the icon.
        /// </summary>
        public string Currency;
        public bool ShowHypercube;
    }

    public class NoMoreCurrencyPopup : UIPopup
    {
        public const string POPUP_NAME = "NoMoreCurrencyPopup";
        public const string POPUP_CURRENCY_GEMS = "gems";
        public const string POPUP_CURRENCY_CUBES = "cubes";

        public TMPro.TMP_Text InfoText;
        public GameObject ImgGems;
        public GameObject ImgCoins;
        public Button Hypercube;
        public GameObject HipercubeOption;

        public static void Show(string currency, bool showHypercube, OnPopupClosedDelegate callback = null)
        {
            var parameters = new NoMoreCurrencyPopupParameters();
            parameters.Currency = currency;
            parameters.ShowHypercube = showHypercube;
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(POPUP_NAME, parameters, callback, UIPopupShowMode.SHOW_IMMEDIATELY);
        }

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            var noMoreCurrencyPopupParameters = parameters as NoMoreCurrencyPopupParameters;
            // Without these parameters the popup falls back to cubes and hides the hypercube
            // option.
            var currency = noMoreCurrencyPopupParameters != null ? noMoreCurrencyPopupParameters.Currency : POPUP_CURRENCY_CUBES;

            HipercubeOption.SetActive(noMoreCurrencyPopupParameters != null && noMoreCurrencyPopupParameters.ShowHypercube);
            Hypercube.onClick.AddListener(OnHypercube);
            
            // The currency is spliced into the key, so "gems" reads "TID_popup_nogems_text".
            InfoText.text = GameLocalizationManager.Instance.getText(string.Format("TID_popup_no{0}_text", currency));
            // A currency that matches neither constant shows no icon at all.
            ImgGems.SetActive(currency == POPUP_CURRENCY_GEMS);
            ImgCoins.SetActive(currency == POPUP_CURRENCY_CUBES);
        }

        public override void OnAndroidBackKey()
        {
            ClosePopup(UIPopupResult.CANCEL);
        }

        private void OnHypercube() 
        {
            // Closes first, then starts the level with an empty completion callback.
            Close();
            var challengeNavigationService = new ChallengeNavigationService();
            challengeNavigationService.PlayRandomLevel(() => { }, GameState.Home);
        }
    }
}
