/*
 * Handles the screen shown after a failed challenge. Buttons are wired once, in OnPopupAwake.
 * OnPopupInit plays the lose audio, stores the parameters, and shows the extend-time buttons only
 * when the lose rule is a TimeLimitRule with an Extension. The gem path asks the commands manager
 * to validate the purchase and closes with OK only on success. The video path records a pending ad
 * and closes with OK. Back-to-main closes with CANCEL. Analytics events are sent both when offers
 * are shown and when they are accepted.
 */
using Garvotor.Game.VideoAds;
using Garvotor.Localization;
using Garvotor.Sound;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Api;
using Game.Facades;
using Game.GameData;
using Game.Localization;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameRules;
using Game.Metrics;
using Game.Sound;
using Game.Trades;
using Game.Utils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.UI
{
    public class LosePopupParameters : UIPopupParameters
    {
        public ChallengeDefinition ChallengeDefinition;
        public IGameRule LoseRule;
        public GameMechanics GameMechanic { get; private set; }

        /// <summary>
        /// The closed callback is stored on the base parameters, so the caller gets the OK or
        /// CANCEL result when the popup closes.
        /// </summary>
        public LosePopupParameters(ChallengeDefinition definition, IGameRule rule,
            UIPopup.OnPopupClosedDelegate popupClosedDelegate, GameMechanics gameMechanic)
        {
            this.ChallengeDefinition = definition;
            this.LoseRule = rule;
            this.popupClosedCallback = popupClosedDelegate;
            GameMechanic = gameMechanic;
        }
    }

    public class LosePopup : UIPopup
    {
        /// <summary>
        /// The same placement name is used for the ad-availability check and for every analytics
        /// payload.
        /// </summary>
        private const string VIDEO_REWARD_PLACEMENT = "NoMoreTime";
        public const string POPUP_NAME = "LosePopup";
        public Button BtnBackToMain;
        public Button BtnAddTimeGems;
        public Button BtnAddTimeVideo;
        public GameObject LoaderBlockGO;

        ChallengeDefinition challenge;
        IGameRule loseRule;
        AdsManager adsManager;
        /// <summary>
        /// Set only when the rule has an Extension. The gem and video handlers read
        /// cost.GetHcAmount(), so they rely on that branch having run.
        /// </summary>
        Cost cost;
        GameMechanics _gameMechanic;

        protected PlayerFacade PlayerFacade
        {
            get { return PlayerFacade.Instance; }
        }

        InventoryFacade InventoryFacade
        {
            get { return InventoryFacade.Instance; }
        }

        protected override void OnPopupAwake()
        {
            BtnBackToMain.onClick.AddListener(OnBackToMainMenu);
            BtnAddTimeGems.onClick.AddListener(OnAddTimeWithGems);
            BtnAddTimeVideo.onClick.AddListener(OnAddTimeWithVideo);
            // The loader starts hidden and is shown just before the popup closes, to block input.
            LoaderBlockGO.SetActive(false);
        }

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(
                Resources.Load<AudioClip>(string.Format("{0}{1}", "AudioClips/Fx/", "Fanfare_loose")),
                1f);
            MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(
                Resources.Load<AudioClip>(string.Format("{0}{1}", "AudioClips/Music/", "random_lose")),
                true);

            LosePopupParameters losePopupParameters = (LosePopupParameters) parameters;
            challenge = losePopupParameters.ChallengeDefinition;
            loseRule = losePopupParameters.LoseRule;
            _gameMechanic = losePopupParameters.GameMechanic;

            // Hidden by default; shown only in the extension branch below.
            BtnAddTimeGems.gameObject.SetActive(false);

            // Example: a TimeLimitRule with an Extension shows the gem button with the cost label
            // filled. Any other rule leaves only back-to-main, apart from whatever state the video
            // button has in the prefab.
            if (loseRule is TimeLimitRule && ((TimeLimitRule) loseRule).Extension != null)
            {
                cost = ((TimeLimitRule) loseRule).Extension.Cost;
                LocalizationHelper.RefreshTemplateLabels(gameObject, new Dictionary<string, object>()
                {
                    {"cost", cost.GetHcAmount()}
                });

                // The video button's active state is changed only inside this branch, and it is
                // shown only if an ad is available for the placement.
                if (((TimeLimitRule) loseRule).Extension.Ads)
                {
                    adsManager = GameInstances.adsManager;
                    bool withVideo = adsManager.HasVideoReward(VIDEO_REWARD_PLACEMENT);
                    BtnAddTimeVideo.gameObject.SetActive(withVideo);
                    if (withVideo)
                        MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(
                            MetricEvents.EVENT_OFFERED_VIDEO_REWARD,
                            MetricsDataGenerator.DataForVideoAddOffer(challenge, VIDEO_REWARD_PLACEMENT));
                }

                BtnAddTimeGems.gameObject.SetActive(true);
            }

            // Reads the video button's state after setup, so the event records whether a video was
            // offered.
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_GP_FAILED_BUILD,
                MetricsDataGenerator.DataForFailedBuilding(challenge, BtnAddTimeVideo.gameObject.activeSelf,
                    GameplayFacade.Instance.GetGameplayData()));
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_GP_EXTEND_TIME,
                MetricsDataGenerator.DataForVideoAddOffer(challenge, VIDEO_REWARD_PLACEMENT));
        }

        /// <summary>
        /// Public entry that runs the gem path without a button click.
        /// </summary>
        public void ForceAddTimeWithGems()
        {
            OnAddTimeWithGems();
        }

        private void OnAddTimeWithGems()
        {
            // The cast assumes a TimeLimitRule. The gem button becomes visible only in that case.
            TimeExtension timeExtension = ((TimeLimitRule) loseRule).Extension;

            // The result arrives in OnExtendTimeValidation.
            GameInstances.commandsManager.ExtendChallengeTime(timeExtension, OnExtendTimeValidation);
        }

        private void OnExtendTimeValidation(Validation validation)
        {
            // On success, this logs the hc extension, shows the loader and closes with OK.
            if (validation.Success)
            {
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_GP_EXTEND_TIME,
                    MetricsDataGenerator.DataForExtendTime(challenge, "hc",
                        BtnAddTimeVideo.gameObject.activeSelf, cost.GetHcAmount(),
                        InventoryFacade.IsModelAlreadyOnInventory(challenge.BlueprintId), _gameMechanic));

                LoaderBlockGO.SetActive(true);
                ClosePopup(UIPopupResult.OK);
            }
            else if (validation.Cause == RejectCause.CantAfford)
            {
                // CantAfford opens a message popup and leaves this popup open. Other rejection
                // causes do nothing.
                MessagePopup.Show("NO_GEMS", "NO_GEMS");
            }
        }

        private void OnAddTimeWithVideo()
        {
            // Raises the pending-ad count before closing with OK, the same result the gem path
            // gives.
            GameInstances.pendingAdsService.IncrementPendingAds();
            ClosePopup(UIPopupResult.OK);
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_ACCEPTED_VIDEO_REWARD,
                MetricsDataGenerator.DataForVideoAddOffer(challenge, VIDEO_REWARD_PLACEMENT));
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_PENDING_VIDEO_REWARD,
                MetricsDataGenerator.DataForVideoAddOffer(challenge, VIDEO_REWARD_PLACEMENT));
            // Logs the extension as "ads", with the video flag fixed to true.
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_GP_EXTEND_TIME,MetricsDataGenerator.DataForExtendTime(challenge, "ads",
                true, cost.GetHcAmount(), InventoryFacade.IsModelAlreadyOnInventory(challenge.BlueprintId),
                _gameMechanic));
        }

        private void OnBackToMainMenu()
        {
            LoaderBlockGO.SetActive(true);
            ClosePopup(UIPopupResult.CANCEL);
        }

        /// <summary>
        /// The back key behaves like the back-to-main button.
        /// </summary>
        public override void OnAndroidBackKey()
        {
            OnBackToMainMenu();
        }
    }
}
