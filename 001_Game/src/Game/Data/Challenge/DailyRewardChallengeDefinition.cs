/*
 * Defines a daily-reward level with a fixed rule set, its own background colors, and a win flow
 * that claims the reward for the stored day before the win popup opens. On a win,
 * OnChallengeCompleted starts the claim request. The request's callback sends an analytics event
 * and fills the inherited _effects list. ShowWinPopup then runs a coroutine that waits until that
 * list is set before it fills the popup parameters. The owning collection id is read from the
 * player's collections once, at construction.
 */
using Game.Api.Effects;
using Game.DailyReward.Domain;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.GameRules;
using Game.Metrics;
using Game.Utils;
using Game.UI;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Game.Data.Challenge
{
    public class DailyRewardChallengeDefinition : ChallengeDefinition
    {
        /// <summary>
        /// Source of the day number passed both to the claim request and to the collect analytics
        /// event.
        /// </summary>
        private readonly global::Game.DailyReward.Domain.DailyReward _dailyReward;

        public DailyRewardChallengeDefinition(string displayName, string blueprintId, int blueprintVersion, global::Game.DailyReward.Domain.DailyReward dailyReward)
        {
            _dailyReward = dailyReward;
            DisplayName = displayName;
            BlueprintId = blueprintId;
            BlueprintVersion = blueprintVersion;
            LevelRules = GetRules();
            ModelType = GameMode.DAILY_REWARD;
            WaitServerResponse = false;
            IsFirstTime = false;
            // Precondition: the player must have a collection owning blueprintId, because the
            // lookup result is dereferenced directly.
            CollectionId = AbstractFacade<PlayerFacade>.Instance
                .GetPlayer()
                .Collections
                .GetOwnerCollectionOf(blueprintId)
                .CollectionId;
        }

        public string CollectionId { get; private set; }

        public override void OnChallengeCompleted(bool win, bool quit, GameplayData gameStateData)
        {
            // Only a win claims the reward. The base call below still sends the finish event and
            // records the outcome on a loss.
            if (win)
            {
                GameInstances.claimDailyReward.Do
                (
                    _dailyReward.Day,
                    OnChallengeEffectsReceived
                );
            }

            // Runs right after the claim request starts, so _effects is usually still null at this
            // point.
            base.OnChallengeCompleted(win, quit, gameStateData);        
        }

        /// <summary>
        /// Claim callback. Setting _effects is what releases the coroutine in
        /// ShowWinPopupWhenPrizesAvailable.
        /// </summary>
        private void OnChallengeEffectsReceived(List<IEffect> effects)
        {
            TrackRewardCollected();
            _effects = effects;
        }
        
        private void TrackRewardCollected()
        {
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent
            (
                MetricEvents.EVENT_NAV_COLLECT_DAILY_REWARD,
                MetricsDataGenerator.DataForDailyRewardCollect
                (
                    dayNumber: this._dailyReward.Day, 
                    isComplete: GameInstances.dailyRewardBoards.Find().IsCompleted(),
                    blueprintId: string.Empty
                )
            );
        }

        /// <summary>
        /// The optional-voxels rule yields the win, and the time-limit rule ends the level as a
        /// loss.
        /// </summary>
        private IGameRule[] GetRules()
        {
            return new IGameRule[]
            {
                new OptionalVoxelsRule(100, true, RuleType.Result.WIN),
                new TimeLimitRule(210f, null, RuleType.Result.LOSE),
            };
        }
        
        public override void ShowWinPopup(WinPopupParameters parameters)
        {
            GameInstances.coroutineRunner.StartCoroutine(ShowWinPopupWhenPrizesAvailable(parameters));          
        }
        
        private IEnumerator ShowWinPopupWhenPrizesAvailable(WinPopupParameters parameters)
        {
            // Polls once per frame end. If the claim callback never runs, _effects stays null and
            // the popup is never shown.
            while (_effects == null)
            {
                yield return new WaitForEndOfFrame();   
            }

            // Effects are copied only after the wait, so the popup always receives the claimed
            // rewards.
            parameters.ChallengeDef = this;
            parameters.Effects = _effects;
            base.ShowWinPopup(parameters);
            ShowWinStagePopup(parameters);
        }

        private void ShowWinStagePopup(WinPopupParameters parameters)
        {
            // Closes any other open popup before showing this one.
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(
                "WinRandomPopup",
                parameters,
                UIPopupShowMode.CLOSE_OTHERS
            );
        }

        public override Color[] GetBackgroundColors()
        {
            return new []
            {
                ColorUtils.Create(0, 39, 71),
                ColorUtils.Create(173, 0, 192)
            };
        }
    }
}
