/*
 * Result popup for a won random challenge. Awake builds a non-interactive MainHUD for currency
 * feedback. Init reads WinPopupParameters to play reward effects, render the model portrait, fill
 * the info panel and set up the rewarded-video button. Both buttons and the Android back key share
 * one close path. That path removes the portrait, sends a Skip valuation if the model was not
 * rated, and closes with OK; the continue action runs after the popup has closed.
 */
using System;
using Garvotor.Sound;
using Garvotor.UI;
using Game.Facades;
using Game.GameData;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class WinRandomPopup : UIPopup
    {
        public const string POPUP_NAME = "WinRandomPopup";

        public RateModelView RateAndInfoRateModelView;
        public WinRandomPopupData WinRandomPopupData;
        public Transform MainHUDContainer;
        public GameObject LoaderBlockGO;
        public Button CloseButton;
        public Button ContinueButton;
        public RawImage Portrait;
        public RenderTexture Texture;
        public ShowVideoRewardButton ShowVideoButton;


        private MainHUD _mainHud;
        private ModelPortraitManager _preview;
        private Action _onContinue;
        private SoundChannel _coinSoundChannel;
        /// <summary>
        /// Created in awake and used in init, so awake must run first.
        /// </summary>
        private CurrenciesFeedback _currenciesFeedback;

        public override bool UseBlocker => false;

        protected override void OnPopupAwake()
        {
            LoaderBlockGO.SetActive(false);
            InstantiateMainHud();
        }

        private void InstantiateMainHud()
        {
            _mainHud = Instantiate(Garvotor.Utils.Assets.AssetsManager.LoadPrefab("Prefabs/Common/MainHUD"), MainHUDContainer)
                .GetComponent<MainHUD>();
            // The HUD only displays the currency changes driven by CurrenciesFeedback and takes no
            // input.
            _mainHud.DeferredRefresh = true;
            _mainHud.DisableAllInteraction();
            _currenciesFeedback = new CurrenciesFeedback(gameObject, _mainHud, MainHUDContainer);
        }

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            SetCloseButtonsListeners();
            // A direct cast, so any other parameter type throws InvalidCastException.
            var winPopupParameters = (WinPopupParameters) parameters;
            _onContinue = winPopupParameters.OnContinue;
            _currenciesFeedback.ShowOnPopupAppearEffects(winPopupParameters.Effects);
            CreateModelPortraitManager(winPopupParameters.BpDef);
            WinRandomPopupData.Initialize(winPopupParameters.ChallengeDef);
            InitializeShareModel(winPopupParameters);
        }

        private void InitializeShareModel(WinPopupParameters winPopupParameters)
        {
            var rarity = AbstractFacade<InventoryFacade>.Instance
                .GetItemByBlueprintId(winPopupParameters.ChallengeDef.BlueprintId).Rarity;
            var softCurrencyReward = CurrenciesFeedback.GetSoftCurrencyAmount(winPopupParameters.Effects);
            // Fixed challenge label sent with the shared-model metric.
            var challengeType = "hypercube";
            ShowVideoButton.Initialize(
                new ShowVideoRewardParams(winPopupParameters.BpDef, softCurrencyReward,
                    rarity.ToString(), challengeType, () => softCurrencyReward > 0), OnRewardedActionCompleted);
        }

        private void OnRewardedActionCompleted()
        {
            // Plays extra currency feedback once the rewarded action has completed.
            _currenciesFeedback.ShowRewardedActionsCubes();
        }

        private void SetCloseButtonsListeners()
        {
            CloseButton.onClick.AddListener(ClosePopup);
            ContinueButton.onClick.AddListener(ClosePopup);
        }

        private void CreateModelPortraitManager(BlueprintDefinition bpDef)
        {
            _preview = ModelPortraitManager.Create();

            _preview.BuildModel(bpDef);
            _preview.ShowFromCamera(Texture, Portrait);
        }

        private void ClosePopup()
        {
            // Tears down the portrait model built in CreateModelPortraitManager before the
            // valuation check and close.
            _preview.Remove();
            RateAndInfoRateModelView.CheckValuation();
            ClosePopup(UIPopupResult.OK);
        }

        protected override void OnPopupClosed()
        {
            base.OnPopupClosed();
            // OnContinue must be set in the parameters, because it is invoked without a null check
            // once closing completes.
            _onContinue.Invoke();
        }

        public override void OnAndroidBackKey()
        {
            ClosePopup();
        }
    }
}
