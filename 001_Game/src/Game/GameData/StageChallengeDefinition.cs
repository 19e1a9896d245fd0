/*
 * Wraps a world-map Stage as a story-mode challenge. A stage that is already complete counts as a
 * rebuild, and only a first build starts out waiting for the server. On a win it builds
 * StageCompletedData with the stage's build count plus one and sends it through CompleteStage. The
 * success callback stores the effects and server grade, clears the wait and sends the finish-build
 * analytics event. The win popup coroutine polls until those effects exist, then passes them with
 * the stage data to the stage win popup. Rules, platform texture and background colors depend on
 * the island id, and both game-over and game-won return to that island's map.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Api.Worlds;
using Game.Facades;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Api.Effects;
using Game.Data.Challenge;
using Game.Logic;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.GameRules;
using Game.Metrics;
using Game.PlayerData;
using Game.UI;
using Game.Utils;
using UnityEngine;

namespace Game.GameData
{
    public class StageChallengeDefinition : ChallengeDefinition
    {
        public StageChallengeDefinition(Stage stage)
        {
            // Evaluated once, so completing the stage later does not change this flag for this
            // instance.
            IsRebuild = stage.IsComplete();
            Stage = stage;
            DisplayName = stage.DisplayName;
            BlueprintId = stage.BlueprintId;
            BlueprintVersion = stage.BlueprintVersion;
            // GetRules reads Stage.Island, so Stage must be assigned above this line.
            LevelRules = GetRules();
            ModelType = GameMode.STORY;
            IsFirstTime = true;
            // A first build waits for the server; a rebuild does not start out waiting.
            WaitServerResponse = !IsRebuild;
        }

        private StageCompletedData _stageCompletedData;

        public bool IsRebuild { get; private set; }

        public Stage Stage { get; private set; }

        public override void OnChallengeCompleted(bool win, bool quit, GameplayData gameStateData)
        {
            _win = win;
            _gameplayData = gameStateData;

            // With this debug flag, completion skips the server call and every wait-flag update,
            // and _effects is not set here.
            if (Settings.GameSettings.DebugIgnoreLocks)
            {
                return;
            }
            if (win)
            {
                // The build count is the stored count plus one, so a stage already built twice is
                // sent as 3; the elapsed time is truncated to whole units by the int cast.
                _stageCompletedData = new StageCompletedData(Stage.Id, (int)gameStateData.CurrentElapsedTime,
                    gameStateData.CurrentCorrectVoxels, gameStateData.TotalErrorsCount,
                    gameStateData.MissingVoxels, gameStateData.MaxStreak,
                    AbstractFacade<MapFacade>.Instance.GetStage(Stage.Id).Stats.BuiltCount + 1);
                // The same _stageCompletedData object receives the grade in the callback and is
                // later handed to the popup.
                GameInstances.commandsManager.CompleteStage(_stageCompletedData, OnCompleteStageSuccess);
                // The blocker stays hidden while the request is in flight; OnGameWonAnimFinished
                // shows it again.
                MonoBehaviourSingleton<UIManager>.Instance.SetWaitBlockerVisibility(false);
            }
            else
            {
                WaitServerResponse = false;
                if (IsRebuild)
                {
                    Stage.AnimateCompleted = false;
                }
            }
        }
        /// <summary>
        /// Runs only after a successful server completion, so wins the server rejects and all
        /// losses send no analytics event from this class.
        /// </summary>
        void OnCompleteStageSuccess(CompleteStageResponse response)
        {
            _effects = response.Effects;
            // The grade is known only from the server response, so the popup data is incomplete
            // until this runs.
            _stageCompletedData.SetGrade(response.Grade);
            WaitServerResponse = false;
            // Reports the server's built count rather than the locally computed one.
            SendEvent(_win, _gameplayData, response.Grade, response.BuiltCount);
        }

        protected void SendEvent(bool win, GameplayData gameStateData, int grade, int builtCount)
        {
            GameInstances.analyticsManager.SendEvent(MetricEvents.EVENT_GP_FINISH_BUILD,
                MetricsDataGenerator.DataForFinishLevel(gameStateData, grade, builtCount, this, win,
                    MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay().Camera));
        }

        public override void ShowWinPopup(WinPopupParameters parameters)
        {
            GameInstances.coroutineRunner.StartCoroutine(ShowWinPopupWhenPrizesAvailable(parameters));
        }

        private IEnumerator ShowWinPopupWhenPrizesAvailable(WinPopupParameters parameters)
        {
            // Polls once per frame end; the popup waits until OnCompleteStageSuccess has stored
            // the effects.
            while (_effects == null)
            {
                yield return new WaitForEndOfFrame();
            }
            parameters.ChallengeDef = this;
            parameters.Effects = _effects;
            parameters.StageCompletedData = _stageCompletedData;
            ShowWinStagePopup(parameters);
        }

        void ShowWinStagePopup(WinPopupParameters parameters)
        {
            parameters.ChallengeDef = this;
            // The base popup handling runs first, and the stage popup is queued to appear only
            // after the previous popup closes.
            base.ShowWinPopup(parameters);
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("WinStagePopup", parameters,
                UIPopupShowMode.SHOW_ONLY_AFTER_PREVIOUS_CLOSE);
        }

        public override void OnGameWonAnimFinished () {
            MonoBehaviourSingleton<UIManager>.Instance.SetWaitBlockerVisibility(true);
        }

        private IGameRule[] GetRules()
        {
            List<IGameRule> rules = new List<IGameRule> {
                new OptionalVoxelsRule(100, true, RuleType.Result.WIN)
            };
            // Only the desert island adds DisableCancelRule on top of the shared
            // OptionalVoxelsRule.
            if (Stage.Island.Id == "desert")
                rules.Add(new DisableCancelRule());

            return rules.ToArray();
        }

        public override string PlatformTextureName()
        {
            // For example, island "volcano" gives "Textures/Platforms/volcanoPlatform".
            return string.Format("Textures/Platforms/{0}Platform", Stage.Island.Id);
        }

        public override Color[] GetBackgroundColors()
        {
            // Island ids are matched exactly and case-sensitively; "punacats" and "aliencats"
            // share the same colors.
            switch (Stage.Island.Id)
            {
                case "desert":
                    return new Color[] {
                        ColorUtils.Create(28, 150, 253),
                        ColorUtils.Create(0, 234, 255)
                    };
                case "volcano":
                    return new Color[] {
                        ColorUtils.Create(0, 44, 255),
                        ColorUtils.Create(255, 25, 0)
                    };
                case "underwater":
                    return new Color[] {
                        ColorUtils.Create(105, 0, 105),
                        ColorUtils.Create(5, 0, 221)
                    };
                case "airmail":
                    return new Color[] {
                        ColorUtils.Create(237, 225, 156),
                        ColorUtils.Create(54, 107, 153)
                    };
                case "jungle":
                    return new Color[] {
                        ColorUtils.Create(252, 112, 142),
                        ColorUtils.Create(255, 253, 148)
                    };
                case "punacats":
                    return new Color[] {
                        ColorUtils.Create(28, 161, 238),
                        ColorUtils.Create(6, 239, 253)
                    };
                case "aliencats":
                    return new Color[] {
                        ColorUtils.Create(28, 161, 238),
                        ColorUtils.Create(6, 239, 253)
                    };
                default:
                    // An unknown island logs an error and falls back to the same two colors that
                    // SequenceChallengeDefinition uses.
                    Debug.LogError("Missing island color definition for " + Stage.Island.Id);
                    return new Color[] {
                        ColorUtils.Create(57, 238, 247),
                        ColorUtils.Create(0, 54, 146)
                    };
            }
        }

        public override IGameStateParameter GetGameOverParameters(int userPrevXp)
        {
            // Returns to the island map with a failed ChallengeResult built from the Effects
            // property.
            return new GameStateIslandMapParameters(Stage.Island.Id, new ChallengeResult(this, false, Effects, userPrevXp));
        }

        public override IGameStateParameter GetGameWonParameters(int userPrevXp, string modelToPlaceId = null)
        {
            // modelToPlaceId is ignored; a win always returns to the stage's island map.
            return new GameStateIslandMapParameters(Stage.Island.Id, new ChallengeResult(this, true, Effects, userPrevXp));
        }
    }
}
