/*
 * Base MonoBehaviour for editor ad prefabs. It writes the provider and ad unit ids into text
 * fields and lets ads attach callbacks to the close and click buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Ads.UnityEditorAds.Abstractions
{
    public abstract class UnityEditorAdView : MonoBehaviour
    {
        [SerializeField]
        private Text providerId;

        [SerializeField]
        private Text adUnitId;

        [SerializeField]
        private Button close;

        [SerializeField]
        private Button click;

        /// <summary>
        /// Awake runs when an active prefab is instantiated, so these logging listeners are
        /// registered before any added by ConfigureAdView.
        /// </summary>
        protected virtual void Awake()
        {
            AddCloseButtonHandler(() => Debug.Log(string.Format("{0} closed", name)));

            AddClickButtonHandler(() => Debug.Log(string.Format("{0} clicked", name)));
        }

        public void SetAdUnitId(string id)
        {
            adUnitId.text = "Ad Unit ID: " + id;
        }

        public void SetProviderId(string id)
        {
            providerId.text = "Provider ID: " + id;
        }

        /// <summary>
        /// If the button is left unassigned in the prefab, this is a no-op and the callback never
        /// fires.
        /// </summary>
        public void AddCloseButtonHandler(Action onClose)
        {
            if (close != null)
            {
                close.onClick.AddListener(() => onClose());
            }
        }

        public void AddClickButtonHandler(Action onClick)
        {
            if (click != null)
            {
                click.onClick.AddListener(() => onClick());
            }
        }
    }
}
