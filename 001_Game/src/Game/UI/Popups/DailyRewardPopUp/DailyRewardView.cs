/*
 * Hosts the daily reward popup as the view side of a presenter. On init, a presenter is built from
 * the reward boards and the commands manager and told the view is ready. It then calls back into
 * Show, MarkRewardAsClaimed, ShowClaimAnimation and StartChallenge. Show configures one card per
 * reward and routes each card's claim to the presenter by day. A hidden copy of the main HUD is
 * created at wake and revealed only to play currency rewards.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.DailyReward.Domain.prize;
using Garvotor.Localization;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Api;
using Game.Blueprints;
using Game.Data.Player.Collections;
using Game.DailyReward.Action;
using Game.DailyReward.Domain;
using Game.DailyReward.Presentation;
using Game.Facades;
using Game.Logic;
using Game.Metrics;
using Game.UI.Popups.Gameplay;
using Game.UI.Utils;
using Game.Utils;
using UnityEngine;
using DailyRewardPresenter = Game.DailyReward.Presentation.DailyRewardPresenter;
using DailyRewardTracker = Game.DailyReward.Presentation.DailyRewardTracker;

namespace Game.UI.Popups.DailyRewardPopUp
{
    public class DailyRewardView : UIPopup, IDailyRewardsView
    {
        public const string POPUP_NAME = "DailyRewardPopUp";
        public List<DailyRewardItemView> items;
        public Transform MainHUDContainer;
        public GameObject CollectionHeader;
        private DailyRewardPresenter _presenter;
        private MainHUD _mainHud;

        protected override void OnPopupAwake()
        {
            base.OnPopupAwake();
            SetClaimButtonsIds();
            InstantiateMainHUD();
        }

        private void InstantiateMainHUD()
        {
            _mainHud = Instantiate(AssetsManager.LoadPrefab("Prefabs/Common/MainHUD"), MainHUDContainer).GetComponent<MainHUD>();
            // The HUD copy has all interaction disabled and stays hidden until ShowClaimAnimation
            // needs it.
            _mainHud.DeferredRefresh = true;
            _mainHud.DisableAllInteraction();
            MainHUDContainer.gameObject.SetActive(false);
        }

        private void SetClaimButtonsIds()
        {
            // Each id is the button's object name plus a 1-based index in list order, so a button
            // named Claim in the third card gets Claim3. Inactive buttons are included.
            var buttonId = 1;
            items.Select(item => item.GetComponentInChildren<ButtonId>(true))
                .ToList().ForEach(button => button.Id = string.Format("{0}{1}", button.name, buttonId++));
        }

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            base.OnPopupInit(parameters);

            ICommandsManager commandsManager = GameInstances.commandsManager;
            DailyRewardBoards dailyRewardBoards = GameInstances.dailyRewardBoards;

            var getDailyRewards = new GetDailyReward(dailyRewardBoards, commandsManager);
            _presenter = new DailyRewardPresenter(this, getDailyRewards, GameInstances.claimDailyReward,
                new DailyRewardAmplitudeTracker());
            _presenter.OnViewInitialized();
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_VIEW_DAILY_REWARD);
        }

        private void UpdateTexts(string collectionId)
        {
            string collectionName = GetCollectionDisplayName(collectionId);
            // An unknown collection hides the header instead of filling its label.
            if (collectionName == null)
            {
                CollectionHeader.SetActive(false);
                return;
            }

            LocalizationHelper.RefreshTemplateLabels(gameObject, new Dictionary<string, object>
            {
                { "collectionName", collectionName }
            });
        }

        private static string GetCollectionDisplayName(string collectionId)
        {
            UserCollection collection = AbstractFacade<PlayerFacade>.Instance.GetCollections().GetById(collectionId);
            // Null when the player has no collection with that id.
            return collection == null ? null : collection.DisplayName;
        }

        public void Show(DailyRewardBoard board)
        {
            List<DailyReward.Domain.DailyReward> rewards = board.Rewards;
            UpdateTexts(board.CollectionId);
            // Cards are matched to rewards by index, so the items list needs at least as many
            // cards as there are rewards.
            for (var i = 0; i < rewards.Count; i++)
            {
                DailyReward.Domain.DailyReward dailyReward = rewards[i];
                // The first card, and any card whose previous day is claimed, shows its tomorrow
                // indicator while it keeps the future look.
                var isPreviousCollected = i == 0 || (i > 0 && rewards[i - 1].IsClaimed());
                // dailyReward is declared inside the loop, so each closure captures its own
                // reward's day.
                items[i].Configure(dailyReward, () => { _presenter.OnClaim(dailyReward.Day); },
                    isPreviousCollected);
            }
        }

        public void MarkRewardAsClaimed(DailyReward.Domain.DailyReward dailyReward)
        {
            // Restyles the claimed day and switches the next day's card, if one exists, to the
            // future look with the tomorrow indicator. The claimed day must match a card.
            items.Find(item => item.GetDay() == dailyReward.Day).ShowAsClaimed();
            DailyRewardItemView dailyRewardItemView = items.Find(item => item.GetDay() == dailyReward.Day + 1);
            if (dailyRewardItemView != null)
            {
                dailyRewardItemView.ShowAsFutrure();
            }
        }

        public void StartChallenge(string blueprintId, DailyReward.Domain.DailyReward dailyReward)
        {
            // The popup closes before the challenge starts, and the completion callback does
            // nothing.
            Close();
            new ChallengeNavigationService().PlayDailyRewardChallenge(blueprintId, () => { }, dailyReward);
        }

        public void ShowClaimAnimation(DailyReward.Domain.DailyReward reward)
        {
            if (reward.HasEffect(DailyRewardPrizeType.AddPowerUp))
            {
                // Only the first power-up prize is introduced, through an auto-closing popup.
                var prize = reward.Prizes.First(e => e.Type == DailyRewardPrizeType.AddPowerUp) as AddPowerUpPrize;
                var parameters = new PowerUpIntroPopupParameters {PowerUp = prize.PowerUpType, Autoclose = true};
                MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("PowerUpIntroPopup", parameters);
            }

            if (reward.HasEffect(DailyRewardPrizeType.HardCurrency) ||
                reward.HasEffect(DailyRewardPrizeType.SoftCurrency))
            {
                // Currency rewards reveal the HUD copy, and the callback passed to AddRewards
                // destroys it.
                MainHUDContainer.gameObject.SetActive(true);
                _mainHud.AddRewards(() => { Destroy(_mainHud.gameObject); });
            }
        }

        public override void OnAndroidBackKey()
        {
            // The back key closes the popup directly, without going through the presenter.
            Close();
        }
    }
}
