/*
 * Announces an unlocked power-up with its name and quantity filled into the template labels. Its
 * icon comes from the PowerUpIcons lookup by type. The back key closes it, and it uses no popup
 * blocker.
 */
using System.Collections.Generic;
using Garvotor.Localization;
using Garvotor.UI;
using Garvotor.Utils;
using Game.PowerUp.Domain;
using Game.PowerUp.Presentation;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Popups.Gameplay
{
	/// <summary>
	/// Carries the unlocked power-up, whose type and quantity are read at init.
	/// </summary>
	public class PowerUpUnlockedPopupParameters : UIPopupParameters
	{
	    public PowerUp.Domain.PowerUp PowerUp;
        public System.Action OnIntroDone;
    }
	
	public class PowerUpUnlockedPopup : UIPopup
    {
		public const string POPUP_NAME = "PowerUpUnlockedPopup";

		public PowerUpIcons Icons;

		public override bool UseBlocker
        {
            get { return false; }
        }

        public Animator PopupAnimator;
        public Image IconSprite;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            var paramsData = (PowerUpUnlockedPopupParameters)parameters;
            // Type is converted with ToString for "name", and the quantity is passed as a number
            // for "quantity".
            var replace = new Dictionary<string, object>()
            {
                {"name", paramsData.PowerUp.Type.ToString()},
                {"quantity", paramsData.PowerUp.Quantity}
            };
            LocalizationHelper.RefreshTemplateLabels(gameObject, replace);
			
            SetupIcon(paramsData.PowerUp.Type);
        }
        
        private void SetupIcon(PowerUpType powerUpName)
		{
            // The sprite is taken from the icon set's entry for this type.
            var sprite = Icons.GetIconsByType(powerUpName).Icon;

			IconSprite.sprite = sprite;
		}
        
        public override void OnAndroidBackKey()
        {
            Close();
        }
    }
}
