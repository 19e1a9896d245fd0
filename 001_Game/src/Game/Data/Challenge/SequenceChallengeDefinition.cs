/*
 * Forms a chain of tutorial challenges in which each definition holds the next one, and null ends
 * the chain. After a win with a successor, completion loads the successor's blueprint in a
 * coroutine and clears WaitServerResponse once the load ends, whether or not it succeeded.
 * ShowWinPopup then either continues straight on or, for the last challenge, builds stage
 * statistics from the saved gameplay data and shows the tutorial win popup. GetGameWonParameters
 * sends play to the next challenge only when its blueprint was loaded; otherwise it defers to the
 * base class.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Blueprints;
using Game.GameData;
using Game.Logic;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameRules;
using Game.UI;
using Game.Utils;
using UnityEngine;

namespace Game.Data.Challenge
{
    public class SequenceChallengeDefinition : ChallengeDefinition
    {
        /// <summary>
        /// Null marks the final challenge in the sequence; several branches below key on this.
        /// </summary>
        private ChallengeDefinition _nextChallenge;
        private BlueprintDefinition _nextBlueprint;
        /// <summary>
        /// Saved in OnChallengeCompleted and read by the last-challenge branch of ShowWinPopup, so
        /// completion must happen before the popup is requested.
        /// </summary>
        private GameplayData _gameStateData;

        public SequenceChallengeDefinition(int index, string blueprintId, int blueprintVersion, string displayName,
            List<IGameRule> rules, ChallengeDefinition nextChallenge)
        {
            this.Index = index;

            this.BlueprintId = blueprintId;
            this.BlueprintVersion = blueprintVersion;
            this.DisplayName = displayName;
            // ToArray copies the list, so later edits to the caller's list do not change
            // LevelRules.
            this.LevelRules = rules.ToArray();
            this.ModelType = ChallengeDefinition.GameMode.TUTORIAL;
            this.IsFirstTime = true;

            _nextChallenge = nextChallenge;
        }


        public int Index { get; private set; }

        public override void OnChallengeCompleted(bool win, bool quit, GameplayData gameStateData)
        {
            base.OnChallengeCompleted(win, quit, gameStateData);

            _gameStateData = gameStateData;

            if (win && _nextChallenge != null)
            {
                GameInstances.coroutineRunner.StartCoroutine(GetNextBlueprint());
            }
            else
            {
                // A loss, or a win on the last challenge, has nothing to load, so the wait is
                // released at once.
                WaitServerResponse = false;
            }
        }

        IEnumerator GetNextBlueprint()
        {
            AsyncResult<BlueprintDefinition> getBlueprint =
                MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintDefinition(_nextChallenge.BlueprintId,
                    _nextChallenge.BlueprintVersion);
            // Suspends the coroutine until the blueprint lookup resolves.
            yield return getBlueprint;

            // On failure _nextBlueprint stays null, which makes GetGameWonParameters fall back to
            // the base parameters.
            if (getBlueprint.Success)
                _nextBlueprint = getBlueprint.Data;

            // Cleared on both success and failure, so a failed load does not leave the game
            // waiting.
            WaitServerResponse = false;
        }


        public override void ShowWinPopup(WinPopupParameters parameters)
        {
            if (_nextChallenge != null)
            {
                // With a successor, no popup is shown and the caller's continue callback moves
                // play forward.
                parameters.OnContinue();
            }
            else
            {
                parameters.ChallengeDef = this;
                // Uses the fixed stage id "desert-stage1" and a final argument of 1; the elapsed
                // time is truncated by the int cast, so 12.9 becomes 12.
                StageCompletedData stageCompletedData = new StageCompletedData("desert-stage1",
                    (int) _gameStateData.CurrentElapsedTime, _gameStateData.CurrentCorrectVoxels,
                    _gameStateData.TotalErrorsCount, _gameStateData.MissingVoxels, _gameStateData.MaxStreak, 1);
                parameters.StageCompletedData = stageCompletedData;
                base.ShowWinPopup(parameters);
                ShowWinRandomPopup(parameters);
            }
        }

        void ShowWinRandomPopup(WinPopupParameters parameters)
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("WinTutorialChallengePopup",
                parameters, UIPopupShowMode.SHOW_ONLY_AFTER_PREVIOUS_CLOSE);
        }
        
        public override string PlatformTextureName()
        {
            // The format string has no placeholders, so this returns the literal path.
            return string.Format("Textures/Platforms/desertPlatform");
        }

        public override Color[] GetBackgroundColors()
        {
            return new Color[] {
                ColorUtils.Create(57, 238, 247),
                ColorUtils.Create(0, 54, 146)
            };
        }

        public override IGameStateParameter GetGameWonParameters(int userPrevXp, string modelToPlaceId)
        {
            // Both checks are needed because the blueprint can be missing even with a successor,
            // if the load failed or has not finished.
            if (_nextChallenge != null && _nextBlueprint != null)
            {
                GameplayMechanicFactory gameModeDefinitionFactory = new GameplayMechanicFactory();
                // Starts the next challenge with the default game-mode definition and a null final
                // argument.
                return new GameStateGamePlayParameters(GameState.IslandMap, _nextChallenge, _nextBlueprint,
                    gameModeDefinitionFactory.GetDefaultGameModeDefinition(), null);
            }

            return base.GetGameWonParameters(userPrevXp, modelToPlaceId);
        }
    }
}
