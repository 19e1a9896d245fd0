/*
 * Like/dislike control for a model won in a random challenge. A press locks in the choice on
 * screen and sends the valuation to the server command and to analytics. CheckValuation sends Skip
 * when no choice was made before the popup closes.
 */
using System;
using Garvotor.Utils;
using Game.GameData;
using Game.Metrics;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class RateModelView : MonoBehaviour
    {
        /// <summary>
        /// Supplies the rated blueprint id, so it must be initialized before any valuation is sent.
        /// </summary>
        public WinRandomPopupData WinRandomPopupData;
        public Button LikeBtn;
        public Button DislikeBtn;

        /// <summary>
        /// Set by the first button press; it keeps CheckValuation from also sending Skip.
        /// </summary>
        private bool _hasRated;

        private void Awake()
        {
            LikeBtn.onClick.AddListener(OnLikeModel);
            DislikeBtn.onClick.AddListener(OnDislikeModel);
        }

        public void CheckValuation()
        {
            if (!_hasRated)
                SendEvents(Api.Models.Valuation.Skip);
        }

        private void OnLikeModel()
        {
            SetRateButtonsNewView(LikeBtn, DislikeBtn);
            SendEvents(Api.Models.Valuation.Like);
        }

        private void OnDislikeModel()
        {
            SetRateButtonsNewView(DislikeBtn, LikeBtn);
            SendEvents(Api.Models.Valuation.Dislike);
        }

        private void SetRateButtonsNewView(Button pressedButton, Button unpressedButton)
        {
            _hasRated = true;
            // Hiding the other button and disabling the pressed one allows only one rating per
            // view.
            unpressedButton.gameObject.SetActive(false);
            pressedButton.interactable = false;
            pressedButton.transform.localScale = Vector3.one * 1.25f;
        }

        private void SendEvents(Api.Models.Valuation valuation)
        {
            string rewardedModelId = WinRandomPopupData.GetBlueprintId();
            // Context sent with the metric: the highest island index reached and the number of
            // time extensions used in the gameplay.
            var maxLevelCleared = Facades.AbstractFacade<Facades.MapFacade>.Instance.GetMaxIslandReachedIndex();
            var gameplayData = Facades.AbstractFacade<Facades.GameplayFacade>.Instance.GetGameplayData();
            var timeExtensionsCount = gameplayData.TimeExtensionsCount;
            
            // Valuation.Like becomes "like" in the metric payload.
            string likenessText = valuation.ToString().ToLower();
            GameInstances.commandsManager.RateModel(rewardedModelId, valuation);
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_MODEL_LIKENESS,
                MetricsDataGenerator.DataForRateRandomModel(likenessText, rewardedModelId, maxLevelCleared, timeExtensionsCount));
        }
    }
}
