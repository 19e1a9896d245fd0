/*
 * Base challenge definition that holds the settings a level is played with and drives the flow
 * after it ends. The constructor's defaults expect a server response and a first-time play;
 * subclasses overwrite these, the rules and the mode. OnChallengeCompleted sends the finish
 * analytics event and records the outcome. CreateChallengeResult later combines that outcome with
 * the _effects list that subclasses fill. GetGameWonParameters and GetGameOverParameters choose
 * the next game state: the home state for RANDOM, the main state otherwise.
 */
using System.Collections.Generic;
using Game.Api.Effects;
using Game.Facades;
using Game.Logic;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.GameRules;
using Game.Metrics;
using Game.UI;
using Game.UI.Screens.MainScreen.map.Buttons;
using Game.Utils;
using UnityEngine;
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.GameData
{
    public class ChallengeDefinition 
    {
        /// <summary>
        /// Set by each subclass. CreateGameStateParameter branches only on RANDOM.
        /// </summary>
        public enum GameMode
        {
            STORY,
            RANDOM,
            TUTORIAL,
            SHINY,
            DAILY_REWARD,
            Unknown
        }
        
        public ChallengeDefinition()
        {
            StartFromFloor = true;
            StartingX = 0;
            StartingY = 0;
            StartingZ = 0;
            WaitServerResponse = true;
            IsFirstTime = true;
        }

        /// <summary>
        /// Set by OnChallengeCompleted and read when the ChallengeResult is built; it stays false
        /// until then.
        /// </summary>
        protected bool _win;
        protected GameplayData _gameplayData;
        /// <summary>
        /// Reward effects filled by subclasses once received. The list is null until then and is
        /// exposed through Effects.
        /// </summary>
        protected List<IEffect> _effects;

        public string DisplayName { get; protected set; }
        public string BlueprintId { get; protected set; }
        public int BlueprintVersion { get; protected set; }
        public bool IsFirstTime { get; protected set; }
        public bool WaitServerResponse { get; protected set; }
        public IGameRule[] LevelRules { get; protected set; }
        public int StartingX { get; protected set; }
        public int StartingY { get; protected set; }
        public int StartingZ { get; protected set; }
        /// <summary>
        /// The setter is private, so this stays true for every definition built through this
        /// constructor.
        /// </summary>
        public bool StartFromFloor { get; private set; }
        public GameMode ModelType { get; protected set; }

        public List<IEffect> Effects
        {
            get { return this._effects; }
        }

        public virtual string FinishAnimEffect
        {
            get { return "Particles/FX_EndStageModel"; }
        }

        public virtual string PlatformTextureName()
        {
            return "Textures/Platforms/randomPlatform";
        }

        /// <summary>
        /// An override must call this, or repeat its steps, for CreateChallengeResult to see the
        /// real outcome.
        /// </summary>
        public virtual void OnChallengeCompleted(bool win, bool quit, GameplayData gameStateData)
        {
            SendEvent(win, gameStateData);
            _win = win;
            _gameplayData = gameStateData;
        }

        protected void SendEvent(bool win, GameplayData gameStateData)
        {
            // Needs GameLogic's gameplay state to exist, because its camera goes into the metrics
            // payload.
            GameInstances.analyticsManager.SendEvent(
                
                MetricEvents.EVENT_GP_FINISH_BUILD, 
                MetricsDataGenerator.DataForFinishLevel(
                    gameStateData, 
                    0, 
                    0, 
                    this, 
                    win, 
                    GameLogic.Instance.GetGameStateGamePlay().Camera));
        }
        
        public virtual void OnGameWonAnimFinished()
        {
            
        }

        public virtual void ShowWinPopup(WinPopupParameters parameters)
        {
            
        }

        public virtual Color[] GetBackgroundColors()
        {
            // new Color() is all zeros, which is fully transparent black in Unity.
            return new Color[]
            {
                new Color(),
                new Color()
            };
        }

        public virtual IGameStateParameter GetGameOverParameters(int userPrevXp)
        {
            return CreateGameStateParameter(userPrevXp);
        }

        public virtual IGameStateParameter GetGameWonParameters(int userPrevXp, string modelToPlaceId = null)
        {
            return CreateGameStateParameter(userPrevXp, modelToPlaceId);
        }

        private IGameStateParameter CreateGameStateParameter(int userPrevXp, string modelToPlaceId = null)
        {
            // Only RANDOM goes to the home state. Every other mode, including TUTORIAL and
            // DAILY_REWARD, goes to the main state.
            if (ModelType.Equals(GameMode.RANDOM))
            {
                return new GameStateHomeParameters("hypercube", CreateChallengeResult(userPrevXp));
            }
            return CreateGameStateMain(userPrevXp, modelToPlaceId);
        }

        private GameStateMainParameters CreateGameStateMain(int userPrevXp, string modelToPlaceId)
        {
            // modelToPlaceId is non-null only when the game-won path supplies one; the game-over
            // path always passes null.
            return new GameStateMainParameters(CreateChallengeResult(userPrevXp), null, modelToPlaceId);
        }

        private ChallengeResult CreateChallengeResult(int userPrevXp)
        {
            // Uses the recorded _win, so this must run after OnChallengeCompleted; Effects may
            // still be null.
            return new ChallengeResult(this, _win, Effects, userPrevXp);
        }

        public virtual bool ShouldShowAd()
        {
            // Base default; RandomChallengeDefinition overrides it to return true.
            return false;
        }
    }
}
