/*
 * Random-mode challenge built either from explicit values or from server JSON. On completion it
 * sends its own finish event and, while WaitServerResponse is set, reports the result to the
 * server. The server callback stores the reward effects, clears the flag, refreshes the player
 * state and requests the next random challenge. ShowWinPopup runs a coroutine that waits on that
 * flag before showing the random win popup. The wait blocker is shown after the win animation and
 * hidden when a won challenge completes.
 */
using Garvotor.UI;
using Garvotor.Utils;
using Game.Api.Effects;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.Logic;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.GameRules;
using Game.Metrics;
using Game.UI;
using Game.Utils;
using Game.Utils.Collections;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.GameData
{
    public class RandomChallengeDefinition : ChallengeDefinition
    {
        /// <summary>
        /// WaitServerResponse keeps the base default of true. The rules are used exactly as given,
        /// without the optional-voxels rule that the JSON constructor appends.
        /// </summary>
        public RandomChallengeDefinition(string displayName, string blueprintId, int blueprintVersion, bool isFirstTime, string collectionId, ModelRarity rarity, params IGameRule[] rules)
        {
            DisplayName = displayName;
            BlueprintId = blueprintId;
            BlueprintVersion = blueprintVersion;
            LevelRules = rules;
            ModelType = GameMode.RANDOM;
            IsFirstTime = isFirstTime;
            CollectionId = collectionId;
            Rarity = rarity;
        }

        public RandomChallengeDefinition(JSONNode lvlData, bool isRebuild = false)
        {
            DisplayName = lvlData["displayName"].Value;
            BlueprintId = lvlData["blueprintId"].Value;
            BlueprintVersion = lvlData["blueprintVersion"].AsInt;
            LevelRules = GetRules(lvlData["rules"].AsArray);
            ModelType = GameMode.RANDOM;
            // Absent fields fall back to not first time, an empty collection id and COMMON rarity.
            IsFirstTime = lvlData["firstTime"] != null ? lvlData["firstTime"].AsBool : false;
            CollectionId = lvlData["collectionId"] != null ? lvlData["collectionId"].Value : string.Empty;
            Rarity = lvlData["rarity"] != null ? EnumUtils.Parse<ModelRarity>(lvlData["rarity"].Value) : ModelRarity.COMMON;
            IsRebuild = isRebuild;
            // A rebuild skips the server report, so the win popup opens without waiting.
            WaitServerResponse = !IsRebuild;
        }

        public string CollectionId { get; private set; }
        public ModelRarity Rarity { get; private set; }
        public bool IsRebuild { get; private set; }

        public override void OnChallengeCompleted(bool win, bool quit, GameplayData gameStateData)
        {
            // Resolves to this class's private SendEvent, which uses the random-level metrics
            // payload. The base OnChallengeCompleted is not called, so its recording steps are
            // repeated here.
            SendEvent(win, gameStateData);
            _win = win;
            _gameplayData = gameStateData;
            
            if (WaitServerResponse)
            {
                // The int cast truncates elapsed time, so 12.9 becomes 12.
                GameInstances.commandsManager.CompleteChallenge(win, (int)gameStateData.TotalElapsedTime, quit, OnChallengeEffectsReceived, null);
            }
            if (win)
            {
                MonoBehaviourSingleton<UIManager>.Instance.SetWaitBlockerVisibility(false);
            }
            else
            {
                // On a loss the flag is cleared at once, so nothing waits. A later callback still
                // stores effects and requests the next challenge.
                WaitServerResponse = false;
            }
        }

        private void SendEvent(bool win, GameplayData gameStateData)
        {
            var eventData = MetricsDataGenerator.DataForFinishRandomLevel(
                gameStateData,
                 0,
                 0,
                 this, 
                 win, 
                 GameLogic.Instance.GetGameStateGamePlay().Camera);
            GameInstances.analyticsManager.SendEvent(MetricEvents.EVENT_GP_FINISH_BUILD, eventData);
        }

        public override string FinishAnimEffect
        {
            get { return "Particles/FX_EndRandomModel"; }
        }

        public override void OnGameWonAnimFinished()
        {
            // Blocks input while the server response may still be pending.
            MonoBehaviourSingleton<UIManager>.Instance.SetWaitBlockerVisibility(true);
        }

        private void OnChallengeEffectsReceived(List<IEffect> effects)
        {
            _effects = effects;
            // Clearing the flag is what releases ShowWinPopupWhenPrizesAvailable.
            WaitServerResponse = false;
            AbstractFacade<PlayerFacade>.Instance.CheckPlayerState();
            GameInstances.commandsManager.GetRandomChallenge(null, null);
        }

        public override void ShowWinPopup(WinPopupParameters parameters)
        {
            GameInstances.coroutineRunner.StartCoroutine(ShowWinPopupWhenPrizesAvailable(parameters));
        }

        private IEnumerator ShowWinPopupWhenPrizesAvailable(WinPopupParameters parameters)
        {
            // Polls once per frame end. For a rebuild or a loss the flag is already false, so the
            // popup opens on the first pass.
            while (WaitServerResponse)
            {
                yield return new WaitForEndOfFrame();
            }

            parameters.ChallengeDef = this;
            parameters.Effects = _effects;
            ShowWinRandomPopup(parameters);
        }

        private void ShowWinRandomPopup(WinPopupParameters parameters)
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(
                "WinRandomPopup",
                parameters,
                UIPopupShowMode.CLOSE_OTHERS
            );
        }

        private IGameRule[] GetRules(JSONArray rulesData)
        {
            // Example: two JSON rules give an array of three with the optional-voxels rule at
            // index 2, and an empty array gives only that rule.
            var ruleSize = rulesData.Count + 1; //Add the free mode rules, that are not in json
            IGameRule[] rules = new IGameRule[ruleSize];
            for (int i = 0; i < rulesData.Count; i++)
            {
                // Holds null when GameRule does not recognise the id.
                rules[i] = GameRule.CreateRule(rulesData[i]);
            }
            rules[rules.Length - 1] = new OptionalVoxelsRule(100, true, RuleType.Result.WIN);
            return rules;
        }

        public override Color[] GetBackgroundColors()
        {
            return new []
            {
                ColorUtils.Create(0, 39, 71),
                ColorUtils.Create(173, 0, 192)
            };
        }

        public override bool ShouldShowAd()
        {
            // Overrides the base default of false.
            return true;
        }
    }
}
