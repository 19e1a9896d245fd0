/*
 * Opens free mode for a blueprint in two steps. GoToFreeMode stacks the loader screen and starts a
 * coroutine on the shared CoroutineRunner. That coroutine asks the commands manager for the
 * free-mode rules. When the rules arrive, it bundles them with the blueprint data into free-mode
 * parameters and has GameLogic switch state. When the request fails, it logs the error and closes
 * the loader.
 */
using Garvotor.UI;
using UnityEngine;
using Game.Utils;
using System.Collections;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Logic.FreeMode.FreeModeRules;
using Game.Logic.FreeMode;
using System.Collections.Generic;

namespace Game.Logic.FreeMode{
    public class FreeModeService
    {
		private IUIManager UIManager { get { return GameInstances.uiManager; } }
        private GameLogic GameLogic { get { return GameLogic.Instance; } }
        public void GoToFreeMode(string blueprintId, string blueprintDisplayName, string openedFrom, GameState gameState, IFreeModeModelLoader modelLoader){
            UIManager.ShowScreen("LoaderScreen", null, UIScreenShowMode.STACK);
            MonoBehaviourSingleton<CoroutineRunner>.Instance.StartCoroutine(GetFreeModeRules(blueprintId, blueprintDisplayName, openedFrom, gameState, modelLoader));
        }

        private IEnumerator GetFreeModeRules(string blueprintId, string blueprintDisplayName, string openedFrom, GameState gameState, IFreeModeModelLoader blueprintDefinition){
            AsyncResult<List<IFreeModeRule>> result = new AsyncResult<List<IFreeModeRule>>();
            GameInstances.commandsManager.GetFreeModeRules(rules => result.FillData(rules), (code, message) => result.SetError(code, message));
            // The coroutine yields on result, which one of the two callbacks above completes with
            // either the rule list or an error.
            yield return result;

            if(result.Success){
                GameStateFreeModeParameters parameters = new GameStateFreeModeParameters(gameState, result.Data, blueprintId, blueprintDisplayName, openedFrom, blueprintDefinition);
                GameLogic.SwitchToStateWithLoader(GameState.FreeMode, parameters);
            }else{
                Debug.LogErrorFormat("Coudn't get FreeModeRules {0} {1}", result.ErrorCode, result.ErrorMessage);
                // Closes the loader stacked in GoToFreeMode, which would otherwise stay on screen.
                UIManager.GetActiveScreen("LoaderScreen").Close();
            }
        }
    }
}
