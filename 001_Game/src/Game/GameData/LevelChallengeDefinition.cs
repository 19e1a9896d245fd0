/*
 * Tutorial challenge that plays without waiting for the server, wins through a single
 * optional-voxels rule, and shows the stage win popup at once when asked.
 */
using Game.Logic;
using Game.Logic.Gameplay.GameRules;
using Game.UI;
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.GameData
{
    public class LevelChallengeDefinition : ChallengeDefinition
    {
                
        public LevelChallengeDefinition(string displayName, string blueprintId, int blueprintVersion)
        {
            DisplayName = displayName;
            BlueprintId = blueprintId;
            BlueprintVersion = blueprintVersion;
            LevelRules = GetRules();
            // Not RANDOM, so both the game-won and game-over parameters lead to the main state.
            ModelType = GameMode.TUTORIAL;
            WaitServerResponse = false;
            IsFirstTime = false;
        }

        private IGameRule[] GetRules()
        {
            return new IGameRule[]
            {
                new OptionalVoxelsRule(100, true, RuleType.Result.WIN)
            };
        }

        /// <summary>
        /// Unlike the random and daily-reward flows, nothing is awaited here, and
        /// parameters.Effects is left as the caller set it.
        /// </summary>
        public override void ShowWinPopup(WinPopupParameters parameters)
        {
            parameters.ChallengeDef = this;
            base.ShowWinPopup(parameters);
            ShowWinStagePopup(parameters);
        }

        private void ShowWinStagePopup(WinPopupParameters parameters)
        {
            // Closes any other open popup before showing this one.
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(
                "WinStagePopup",
                parameters,
                UIPopupShowMode.CLOSE_OTHERS
            );
        }
    }
}
