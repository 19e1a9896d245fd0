/*
 * Runs the app's top-level state machine as a singleton. It registers seven game states and starts
 * in Loading. Its typed getters return the current state logic cast with as, so each returns null
 * unless that state is active. The two switch methods change state first and then hand the
 * parameters to the new state, which has to implement IGameStateParametrizable.
 */
using UnityEngine;
using Garvotor.Utils;
using Game.Logic.Gameplay;

namespace Game.Logic
{
    public class GameLogic : StateMachineMonoBehaviourSingleton<GameLogic, GameState, GameStateLogic>
    {
        public GameLogic() : base(){}
        
        protected override GameState GetDefaultState()
        {
            return GameState.Loading;
        }
        
        protected override void OnSetupStates()
        {
            base.AddState<GameStateLoading>(GameState.Loading);
            base.AddState<GameStateHome>(GameState.Home);
            base.AddState<GameStateMap>(GameState.Map);
            base.AddState<GameStateGamePlay>(GameState.GamePlay);
            base.AddState<GameStateFreeMode>(GameState.FreeMode);
            base.AddState<GameStateBaseBuilding>(GameState.BaseBuilding);
            base.AddState<GameStateIslandMap>(GameState.IslandMap);
            
        }

        public GameStateLoading GetGameStateLoading(){
            return base.StateLogic as GameStateLoading;
        }

        public GameStateGamePlay GetGameStateGamePlay(){
            return base.StateLogic as GameStateGamePlay;
        }

        /// <summary>
        /// Returns the Map state logic.
        /// </summary>
        public GameStateMap GetGameStateMain(){
            return base.StateLogic as GameStateMap;
        }

        public GameStateFreeMode GetGameStateFreeMode() {
            return base.StateLogic as GameStateFreeMode;
        }

        public GameStateBaseBuilding GetGameStateBaseBuilding() {
			return base.StateLogic as GameStateBaseBuilding;
		}

        public GameStateIslandMap GetGameStateIslandMap() {
			return base.StateLogic as GameStateIslandMap;
		}

        public GameStateHome GetGameStateHome() {
			return base.StateLogic as GameStateHome;
		}

        public void SwitchToState(GameState newState, IGameStateParameter parameters){
            // The parameters go in after the switch, so they reach the newly active state rather
            // than the old one.
            base.SwitchToState(newState);
            (base.StateLogic as IGameStateParametrizable).SetGameStateParameters(parameters);
        }
        
        public void SwitchToStateWithLoader(GameState newState,  IGameStateParameter parameters = null){
            // Stacks the loader screen first; nothing in this method closes it.
            MonoBehaviourSingleton<Garvotor.UI.UIManager>.Instance.ShowScreen("LoaderScreen", Garvotor.UI.UIScreenShowMode.STACK);
            base.SwitchToState(newState);
            (base.StateLogic as IGameStateParametrizable).SetGameStateParameters(parameters);
        }


        public void RestartApp(){
            // Clears popups, pauses task triggers, drops queued tasks and resets the time helper
            // before returning to Loading, which is also the default state.
            MonoBehaviourSingleton<Garvotor.UI.UIManager>.Instance.CloseAllPopups();
            Garvotor.TaskTriggers.TaskTriggersService.Instance.Pause();
            MonoBehaviourSingleton<Garvotor.Tasks.TaskManager>.Instance.ClearAllTasks();
            Game.Utils.TimeHelper.Reset();
            base.SwitchToState(GameState.Loading);
        }

    }
}
