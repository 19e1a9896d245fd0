/*
 * Introduces a power-up with its name, three copies of its icon and an "intro" animation. In
 * autoclose mode it shows a background and closes itself after two seconds. Otherwise the
 * background object is hidden, and a tap on the background button or the back key closes every
 * open popup through the UI manager. Closing plays the "out" animation state first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Localization;
using Garvotor.UI;
using Garvotor.Utils;
using Game.PowerUp.Domain;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Popups.Gameplay
{

	/// <summary>
	/// The power-up type to present, and whether the popup closes itself on a timer.
	/// </summary>
	public class PowerUpIntroPopupParameters : UIPopupParameters
	{
	    public PowerUpType PowerUp;
        public bool Autoclose;
    }
	public class PowerUpIntroPopup : UIPopup
    {
		public const string POPUP_NAME = "PowerUpIntroPopup";

		public Sprite BurstIcon;
		public Sprite ColorlessIcon;
		public Sprite WinIcon;
		public GameObject Background;
		
		public Animator PopupAnimator;

		private Action _onIntroDone;

		/// <summary>
		/// No popup blocker is used; input outside the popup is handled by the background button.
		/// </summary>
		public override bool UseBlocker
        {
            get { return false; }
        }

        public Image IconSprite1;
        public Image IconSprite2;
        public Image IconSprite3;
        
        public Button BackgroundButton;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            var paramsData = (PowerUpIntroPopupParameters)parameters;
            // The "name" placeholder receives the enum value itself, not a string.
            var replace = new Dictionary<string, object>(){
                {"name", paramsData.PowerUp}
            };
            LocalizationHelper.RefreshTemplateLabels(gameObject, replace);
            
            SetupIcons(paramsData.PowerUp);
            PopupAnimator.Play("intro");

            if (paramsData.Autoclose)
            {
                // The timer coroutine runs on this popup.
                StartCoroutine(ClosePopup());
                Background.SetActive(true);
            }
            else
            {
                // Without autoclose, the tap closes every popup the UI manager has open, not just
                // this one.
                BackgroundButton.onClick.AddListener(() =>
                {
                    MonoBehaviourSingleton<UIManager>.Instance.CloseAllPopups();
                });
                Background.SetActive(false);
            }
        }
        
        private IEnumerator ClosePopup()
        {
            // Fixed two-second display before closing.
            yield return new WaitForSeconds(2f);
            Close();
        }

        protected override void OnClosing()
        {
            // The out animation starts before the base closing logic runs.
            PopupAnimator.Play("out");
            base.OnClosing();
        }
		
		private void SetupIcons(PowerUpType powerUpName)
		{
			Sprite sprite;

			// Types not listed here leave the three images with their current sprites.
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
        
        public override void OnAndroidBackKey()
        {
            MonoBehaviourSingleton<UIManager>.Instance.CloseAllPopups();
        } 
    }
}
