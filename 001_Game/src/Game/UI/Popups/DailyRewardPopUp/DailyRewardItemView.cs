/*
 * Renders one day's reward card and its state. Configure stores the reward and fills the day
 * label. It then applies the future look and overrides it with the current look when the reward is
 * ready and the claimed look when it is claimed, so claimed wins if both hold. It also sets the
 * prize slots with that state's text colour and wires the claim button to hide itself and run the
 * given action. ShowAsClaimed and ShowAsFutrure let the parent view restyle a card later.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.DailyReward.Domain.prize;
using Garvotor.Localization;
using Game.DailyReward.Domain;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Popups.DailyRewardPopUp
{
    public class DailyRewardItemView : MonoBehaviour
    {
        public List<DailyRewardPrizeView> prizes;
        public Button ClaimButton;
        public GameObject CollectedLayer;
        public GameObject RayMask;
        public Image BorderStroke;
        public Image Background;
        public DailyRewardColorPalette Palette;
        public GameObject TomorrowIndicator;
        public Image TitleBackground;
        private DailyReward.Domain.DailyReward _dailyReward;

        public void Configure(DailyReward.Domain.DailyReward dailyReward, Action onClick, bool isPreviousCollected)
        {
            _dailyReward = dailyReward;

            UpdateTexts(_dailyReward.Day);

            Animator animator = GetComponentInChildren<Animator>();
            Color textColor = Palette.FontColorFuture;

            // isPreviousCollected controls the tomorrow indicator, which stays visible only while
            // the card keeps the future look.
            showAsFuture(animator, isPreviousCollected);
            if (dailyReward.IsReady())
            {
                ShowAsCurrent(animator);
                textColor = Palette.FontColorCurrent;
            }

            if (dailyReward.IsClaimed())
            {
                ShowAsClaimed(animator);
                textColor = Palette.FontColorClaimed;
            }

            ConfigurePrizes(dailyReward, textColor);
            // The ray mask shows only when HasEffect reports a Model prize type.
            RayMask.gameObject.SetActive(dailyReward.HasEffect(DailyRewardPrizeType.Model));
            ClaimButton.onClick.AddListener(() => ClaimReward(onClick));
        }

        /// <summary>
        /// The button is hidden before the action runs, so further taps cannot reach it.
        /// </summary>
        private void ClaimReward(Action onClaim)
        {
            ClaimButton.gameObject.SetActive(false);
            onClaim();
        }


        private void UpdateTexts(int dailyRewardDay)
        {
            LocalizationHelper.RefreshDynamicLabels(gameObject, new Dictionary<string, object>
            {
                { "day", dailyRewardDay }
            });
        }

        private void ConfigurePrizes(DailyReward.Domain.DailyReward dailyReward, Color textColor)
        {
            // Prize slots are paired with the reward's prizes by index. The prizes list needs at
            // least that many slots, and extra slots are left untouched.
            for (int i = 0; i < dailyReward.Prizes.Count; i++)
            {
                prizes[i].Configure(dailyReward.Prizes[i], textColor);
            }
        }

        /// <summary>
        /// DailyRewardView finds cards by this day, so it is valid only after Configure.
        /// </summary>
        public int GetDay() => _dailyReward.Day;

        public void ShowAsClaimed()
        {
            ShowAsClaimed(GetComponentInChildren<Animator>());
        }

        /// <summary>
        /// Passes true so the tomorrow indicator appears, as when the previous day has just been
        /// claimed.
        /// </summary>
        public void ShowAsFutrure()
        {
            showAsFuture(GetComponentInChildren<Animator>(), true);
        }

        /// <summary>
        /// Each look sets the animation state, the button, the collected layer, the colours and the
        /// tomorrow indicator, so calling one fully replaces another. The title takes the border
        /// colour.
        /// </summary>
        private void ShowAsClaimed(Animator animator)
        {
            animator.Play("idle");
            ClaimButton.gameObject.SetActive(false);
            CollectedLayer.gameObject.SetActive(true);
            BorderStroke.color = Palette.BorderColorClaimed;
            Background.color = Palette.BackgroundColorClaimed;
            TomorrowIndicator.SetActive(false);
            TitleBackground.color = Palette.BorderColorClaimed;
        }

        private void ShowAsCurrent(Animator animator)
        {
            animator.Play("ready_to_claim");
            ClaimButton.gameObject.SetActive(true);
            CollectedLayer.gameObject.SetActive(false);
            BorderStroke.color = Palette.BorderColorCurrent;
            Background.color = Palette.BackgroundColorCurrent;
            TomorrowIndicator.SetActive(false);
            TitleBackground.color = Palette.BorderColorCurrent;
        }

        private void showAsFuture(Animator animator, bool isPreviousCollected)
        {
            animator.Play("idle");
            ClaimButton.gameObject.SetActive(false);
            CollectedLayer.gameObject.SetActive(false);
            BorderStroke.color = Palette.BorderColorFuture;
            Background.color = Palette.BackgroundColorFuture;
            TomorrowIndicator.SetActive(isPreviousCollected);
            TitleBackground.color = Palette.BorderColorFuture;
        }
    }
}
