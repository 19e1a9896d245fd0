/*
 * Opens the inventory popup when tapped and sends an analytics navigation event first.
 */
using System;
using Garvotor.Utils;
using Game.Metrics;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Screens.MainScreen.map.Buttons
{
    public class InventoryButton : MonoBehaviour
    {
        public Button button;
        private Func<bool> _isActive;

        /// <summary>
        /// Neither this nor _isActive is read in the shown code.
        /// </summary>
        private readonly Func<bool> alwaysActive = () => true;

        private void Start()
        {
            button.onClick.AddListener(ShowInventory);
        }

        private void ShowInventory()
        {
            SendInventoryOpenEvent();
            Garvotor.Utils.MonoBehaviourSingleton<Garvotor.UI.UIManager>.Instance.ShowPopup("InventoryPopup");
        }

        private static void SendInventoryOpenEvent()
        {
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_VIEW_INVENTORY);
        }

        void OnDestroy()
        {
            if (button != null)
            {
                button.onClick.RemoveAllListeners();
            }
        }
    }
}
