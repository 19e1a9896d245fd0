/*
 * Defines a shiny-mode challenge tied to a collection, using the same single OptionalVoxelsRule as
 * the social challenge. On completion it records the outcome. On a win it claims the collection
 * through the commands manager and hides the wait blocker; on a loss it just clears
 * WaitServerResponse. The finish-build analytics event is sent in both cases. The claim callback
 * stores the effects, clears the wait and asks PlayerFacade to re-check player state. The win
 * popup coroutine waits for those effects before filling the popup parameters.
 * OnGameWonAnimFinished shows the wait blocker again after the win animation.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Api.Effects;
using Game.Facades;
using Game.Logic;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.GameRules;
using Game.Metrics;
using Game.UI;
using Game.Utils;
using UnityEngine;

namespace Game.GameData
{
    public class ShinyChallengeDefinition : ChallengeDefinition
    {
        public ShinyChallengeDefinition(string displayName, string blueprintId, string blueprintDescription,
            int blueprintVersion, string collectionId, params IGameRule[] rules)
        {
            DisplayName = displayName;
            BlueprintId = blueprintId;
            BlueprintDescription = blueprintDescription;
            BlueprintVersion = blueprintVersion;
            // LevelRules always comes from GetRules; the constructor's rules argument is not
            // consulted.
            LevelRules = GetRules();
            ModelType = GameMode.SHINY;
            CollectionId = collectionId;
        }


        public string BlueprintDescription { get; private set; }

        public string CollectionId { get; private set; }

        public override void OnChallengeCompleted(bool win, bool quit, GameplayData gameStateData)
        {
            // Stored in base-class fields so that inherited code can read the outcome and gameplay
            // data later.
            _win = win;
            _gameplayData = gameStateData;

            if (win)
            {
                GameInstances.commandsManager.ClaimCollection(CollectionId, OnChallengeEffectsReceived);
                // The blocker stays hidden while the claim request is in flight and is shown again
                // in OnGameWonAnimFinished.
                MonoBehaviourSingleton<UIManager>.Instance.SetWaitBlockerVisibility(false);
            }
            else
            {
                WaitServerResponse = false;
            }

            // Sent right away on both outcomes, without waiting for the server's claim response.
            SendEvent(win, gameStateData);
        }

        private void SendEvent(bool win, GameplayData gameStateData)
        {
            // Passes 0 for both numeric arguments, along with the gameplay camera of the current
            // game state.
            Dictionary<string, object> data = MetricsDataGenerator.DataForFinishShinyLevel(gameStateData,
                0, 0, this, win, MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay().Camera);
            GameInstances.analyticsManager.SendEvent(MetricEvents.EVENT_GP_FINISH_BUILD, data);
        }

        public override string FinishAnimEffect
        {
            get { return "Particles/FX_EndShinyModel"; }
        }

        public override void OnGameWonAnimFinished () {
            MonoBehaviourSingleton<UIManager>.Instance.SetWaitBlockerVisibility(true);
        }

        private void OnChallengeEffectsReceived(List<IEffect> effects)
        {
            _effects = effects;
            // Effects are stored before the wait flag is cleared, so anything that waits on the
            // flag finds them set.
            WaitServerResponse = false;
            AbstractFacade<PlayerFacade>.Instance.CheckPlayerState();
        }

        public override void ShowWinPopup(WinPopupParameters parameters)
        {
            GameInstances.coroutineRunner.StartCoroutine(ShowWinPopupWhenPrizesAvailable(parameters));
        }

        private IEnumerator ShowWinPopupWhenPrizesAvailable(WinPopupParameters parameters)
        {
            // Unlike the social variant, the parameters are filled only after the effects arrive,
            // so the popup always receives the server's effects.
            while (_effects == null)
            {
                yield return new WaitForEndOfFrame();
            }
            parameters.ChallengeDef = this;
            parameters.Effects = _effects;
            ShowWinRandomPopup(parameters);
        }

        void ShowWinRandomPopup(WinPopupParameters parameters)
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("WinShinyPopup", parameters,
                UIPopupShowMode.SHOW_ONLY_AFTER_PREVIOUS_CLOSE
            );
        }

        public override string PlatformTextureName()
        {
            return "Textures/Platforms/shinyPlatform";
        }

        private IGameRule[] GetRules()
        {
            return new IGameRule[]
            {
                new OptionalVoxelsRule(100, true, RuleType.Result.WIN)
            };
        }

        public override Color[] GetBackgroundColors()
        {
            // Builds a new two-color array on every call.
            return new Color[] {
                ColorUtils.Create(16, 11, 77),
                ColorUtils.Create(0, 237, 248)
            };
        }
    }
}
