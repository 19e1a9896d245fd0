/*
 * View for rewarded video ads with an optional reward button.
 */
using System;
using Garvotor.Ads.UnityEditorAds.Abstractions;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Ads.UnityEditorAds.Views
{
    public class UnityEditorRewardedVideoView: UnityEditorAdView
    {
        [SerializeField]
        private Button reward;

        /// <summary>
        /// Does nothing when no button is assigned; each call adds another listener, so after
        /// repeated calls one click fires every handler.
        /// </summary>
        public void AddRewardedHandler(Action onRewarded)
        {
            if (reward != null)
            {
                reward.onClick.AddListener(() => onRewarded());
            }
        }

        public void Destroy()
        {
            Destroy(gameObject);
        }
    }
}
