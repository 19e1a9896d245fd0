/*
 * Shows a power-up being used: the labels get its type, three images get the matching icon and an
 * animation plays. The animation drives the rest. An "introComplete" event on the animator's
 * object calls the caller's OnIntroDone, and an "animComplete" event closes the popup. The back
 * key does nothing, so the popup ends only through the animation event.
 */
using System;
using System.Collections.Generic;
using Garvotor.Localization;
using Garvotor.UI;
using Garvotor.Utils;
using Game.PowerUp.Domain;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Popups.Gameplay
{
	/// <summary>
	/// The used power-up, and the callback run when the intro part of the animation ends.
	/// </summary>
	public class PowerUpUsedPopupParameters : UIPopupParameters
	{
	    public PowerUp.Domain.PowerUp UsedPowerUp;
        public System.Action OnIntroDone;
    }
	public class PowerUpUsedPopup : UIPopup
    {
		public const string POPUP_NAME = "PowerUpPopup";

		public Sprite BurstIcon;
		public Sprite ColorlessIcon;
		public Sprite WinIcon;
		
		public Animator PopupAnimator;

		private Action _onIntroDone;

		public override bool UseBlocker
        {
            get { return false; }
        }

        public Image IconSprite1;
        public Image IconSprite2;
        public Image IconSprite3;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            var paramsData = (PowerUpUsedPopupParameters)parameters;
            var replace = new Dictionary<string, object>
            {
                {"name", paramsData.UsedPowerUp.Type}
            };
            LocalizationHelper.RefreshTemplateLabels(gameObject, replace);
            _onIntroDone = paramsData.OnIntroDone;
			
            SetupIcons(paramsData.UsedPowerUp.Type);
            
            // The listener must be on the same object as PopupAnimator, because its events come
            // from the clips that animator plays.
            var listener = PopupAnimator.gameObject.GetComponent<AnimationEventListener>();
            
            listener.AddAction("introComplete", OnFinishAnimIn);
            // Closing is tied to the end of the animation rather than to a timer.
            listener.AddAction("animComplete", Close);
            
            // Playing starts only after both event actions are registered.
            PopupAnimator.Play("PowerUpIconSelectedIn");
        }
        
        private void SetupIcons(PowerUpType powerUpName)
		{
			Sprite sprite;

			// Types not listed here leave the images' sprites unchanged.
			switch (powerUpName)
			{
				case PowerUpType.Colorless:
					sprite = ColorlessIcon;
					break;
				case PowerUpType.Burst:
					sprite = BurstIcon;
					break;
				case PowerUpType.Win:
					sprite = WinIcon;
					break;
				default:
					return;
			}

			IconSprite1.sprite = sprite;
			IconSprite2.sprite = sprite;
			IconSprite3.sprite = sprite;
		}

        private void OnFinishAnimIn()
        {
            // OnIntroDone is required here, since it is called without a null check.
            _onIntroDone();
        }
        
        /// <summary>
        /// The back key is ignored while the animation runs.
        /// </summary>
        public override void OnAndroidBackKey()
        {
            
        }
    }
}
