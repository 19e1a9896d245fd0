/*
 * Rewarded-video button for a won model. Initialize either preloads an ad for the
 * "FinishModelReward" placement or hides the button. A click plays the ad once. The watched
 * callback sends the share-model command, logs the shared-model metric and runs the optional
 * completion action.
 */
using System;
using System.Collections.Generic;
using Garvotor.Game.VideoAds;
using Game.Api.Effects;
using Game.Facades;
using Game.GameData;
using Game.Metrics;
using Game.Social;
using Game.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class ShowVideoRewardButton : MonoBehaviour
    {
        public Button ShowBtn;
        public TextMeshProUGUI RewardText;
        public GameObject RewardTag;

        private BlueprintDefinition _blueprintDefinition;
        private string _modelRarity;
        private string _challengeType;
        /// <summary>
        /// The caller's gate, taken from the params' CanShare. CanShow combines it with ad
        /// availability and tutorial completion.
        /// </summary>
        private Func<bool> _canShow;

        private bool _shownOnce;
        private AdsManager _adsManager;
        private Action _onCompleteSuccefully;

        public void Initialize(ShowVideoRewardParams shareModelParams, Action onCompleteSuccefully = null)
        {
            _blueprintDefinition = shareModelParams.Definition;
            _modelRarity = shareModelParams.ModelRarity;
            _challengeType = shareModelParams.ChallengeType;
            _canShow = shareModelParams.CanShare;
            _onCompleteSuccefully = onCompleteSuccefully;
            ShowBtn.onClick.AddListener(ShowVideoReward);
            SetWinSoftCurrencyAmount(shareModelParams.SoftCurrencyReward);

            // Must be assigned before CanShow runs below, since CanShow queries it.
            _adsManager = GameInstances.adsManager;

            // If any condition fails at this point, the button stays hidden for the life of this
            // view.
            if (CanShow())
            {
                _adsManager.RequestVideoReward("FinishModelReward");
            }
            else
            {
                ShowBtn.gameObject.SetActive(false);
            }
        }

        private bool CanShow()
        {
            // The caller's gate is evaluated first and short-circuits the ad and tutorial checks.
            // For example, WinRandomPopup's gate is false for a zero reward, so no ad is queried.
            return _canShow.Invoke() && _adsManager.HasVideoReward("FinishModelReward") &&
                   AbstractFacade<PlayerFacade>.Instance.HasCompletedTutorial();
        }

        private void ShowVideoReward()
        {
            if (CanShow())
            {
                // DisableReward hides the button on the first click, so this path does not replay
                // the ad.
                if (!_shownOnce)
                    _adsManager.ShowVideoReward("FinishModelReward", OnVideoRewardWtched);
                DisableReward();
            }
        }

        private void OnVideoRewardWtched()
        {
            // Granting the reward reuses the share-model command for the blueprint and sends the
            // same metric as a share.
            GameInstances.commandsManager.ShareModel(_blueprintDefinition.Id, delegate(List<IEffect> effects)
            {
                GameInstances.analyticsManager.SendEvent(MetricEvents.EVENT_SHARED_MODEL,
                    MetricsDataGenerator.DataForSharedModel(_blueprintDefinition.Id, _challengeType, _modelRarity));
                // The completion action runs only inside the command's callback, so reward
                // feedback follows the command's reply.
                if (_onCompleteSuccefully != null)
                {
                    _onCompleteSuccefully.Invoke();
                }
            });
        }

        private void SetWinSoftCurrencyAmount(int softCurrencyReward)
        {
            RewardText.text = "+" + softCurrencyReward;
        }

        private void DisableReward()
        {
            _shownOnce = true;
            ShowBtn.gameObject.SetActive(false);
            RewardTag.SetActive(false);
        }
    }
}
