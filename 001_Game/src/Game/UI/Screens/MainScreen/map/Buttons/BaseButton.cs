/*
 * Navigates to the base-building state through the loader screen. Init takes an optional predicate
 * that decides visibility, and UpdateActive re-evaluates it on demand.
 */
using System;
using Game.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Screens.MainScreen.map.Buttons
{
    public class BaseButton : MonoBehaviour
    {
        public Button button;
        private Func<bool> _isActive;
        private readonly Func<bool> alwaysActive = () => true;

        private void Start()
        {
            button.onClick.AddListener(NavigateToBase);
        }

        private void NavigateToBase()
        {
            // The loader screen is shown before the state switch, so it covers the transition.
            Garvotor.Utils.MonoBehaviourSingleton<Garvotor.UI.UIManager>.Instance.ShowScreen("LoaderScreen");
            GameLogic.Instance.SwitchToStateWithLoader(GameState.BaseBuilding);
        }

        void OnDestroy()
        {
            if (button != null)
            {
                button.onClick.RemoveAllListeners();
            }
        }

        /// <summary>
        /// A null predicate falls back to always visible. Init must run before UpdateActive, which
        /// invokes _isActive without a null check.
        /// </summary>
        public void Init(Func<bool> activePredicate = null)
        {
            _isActive = activePredicate ?? alwaysActive;
            UpdateActive();
        }

        public void UpdateActive()
        {
            var shouldBeActive = _isActive();
            gameObject.SetActive(shouldBeActive);
        }
    }
}
