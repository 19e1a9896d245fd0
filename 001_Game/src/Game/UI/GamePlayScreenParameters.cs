/*
 * Carries what a gameplay screen needs when it opens: the rules manager, the back, bomb,
 * camera-reset, pause and resume callbacks, the game mode and the gameplay data. The constructor
 * only copies each argument into its public field.
 */
using System;
using Garvotor.UI;
using static Game.GameData.ChallengeDefinition;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.GameRules;

namespace Game.UI
{
    public class GamePlayScreenParameters : UIBaseParameters
    {
        public Action OnBack;
        public Action OnBomb;
        public Action OnCamReset;
        public Action OnPauseGame;
        public Action OnResumeGame;
        public RulesManager RulesManager;
        /// <summary>
        /// Filled from the gameStateData argument.
        /// </summary>
        public GameplayData GameplayData;
        public GameMode ModelType;

        public GamePlayScreenParameters(RulesManager rulesManager, Action onBack, Action onBomb, Action onCamReset, Action onPauseGame, Action onResumeGame,
            GameMode modelType, GameplayData gameStateData)
        { 
            RulesManager = rulesManager;
            OnBack = onBack;
            OnBomb = onBomb;
            OnCamReset = onCamReset;
            OnPauseGame = onPauseGame;
            OnResumeGame = onResumeGame;
            ModelType = modelType;
            GameplayData = gameStateData;
        }
    }
}
