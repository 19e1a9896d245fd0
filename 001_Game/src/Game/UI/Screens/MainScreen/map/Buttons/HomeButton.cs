/*
 * Navigates to the home state through the loader screen, passing whatever center-island string was
 * last set. If SetCenterIsland was never called, null is passed.
 */
using System;
using Game.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Screens.MainScreen.map.Buttons
{
    public class HomeButton : MonoBehaviour
    {
        public Button button;
        private string _centerIsland;

        private void Start()
        {
            button.onClick.AddListener(NavigateToBase);
        }

        private void NavigateToBase()
        {
            Garvotor.Utils.MonoBehaviourSingleton<Garvotor.UI.UIManager>.Instance.ShowScreen("LoaderScreen");
            GameLogic.Instance.SwitchToStateWithLoader(GameState.Home, new GameStateHomeParameters(_centerIsland));
        }

        /// <summary>
        /// Clears every listener on the button, not only the one added in Start.
        /// </summary>
        void OnDestroy()
        {
            if (button != null)
            {
                button.onClick.RemoveAllListeners();
            }
        }
        
        public void SetCenterIsland(String centerIsland)
        {
            _centerIsland = centerIsland;
        }
    }
}
