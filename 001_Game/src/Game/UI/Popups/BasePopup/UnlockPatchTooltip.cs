/*
 * Tooltip offering to buy the unlock of a patch. UnlockPatchTooltipParameters supplies the target,
 * cost and spot count. Init places the popup over the target and fills localized template labels
 * with the hard-currency cost and spot count. Buy closes with OK, the back key with CANCEL, and a
 * blocker tap with a plain Close. OnClosing fires the close trigger.
 */
using System.Collections.Generic;
using Garvotor.Localization;
using Garvotor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Popups.BasePopup
{
    public class UnlockPatchTooltipParameters : UIPopupParameters
    {
        public UnlockPatchTooltipParameters()
        {
        }

        public Transform Target { get; set; }
        public Trades.Cost Cost { get; set; }
        public int SpotsQuantity { get; set; }
    }

    public class UnlockPatchTooltip : UIPopup
    {
        public const string POPUP_NAME = "PopupToolTipUnlock";
        private const string OpenAnimationTrigger = "Open";
        private const string CloseAnimationTrigger = "Close";

        public Button BuyButton;
        public Button Blocker;
        public Animator PopupAnimator;

        /// <summary>
        /// Set from Camera.main on init and used only to project the target.
        /// </summary>
        private Camera _cam;
        private Transform _target;

        public override bool UseBlocker => false;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            base.OnPopupInit(parameters);

            _cam = Camera.main;
            BuyButton.onClick.AddListener(OnBuy);
            Blocker.onClick.AddListener(OnBlockerClicked);

            var popupsParams = (UnlockPatchTooltipParameters) parameters;
            _target = popupsParams.Target;
            PopupAnimator.SetTrigger(OpenAnimationTrigger);
            
            UpdatePosition();
            SetCostTexts(popupsParams);
        }

        private void UpdatePosition()
        {
            // The point one world unit above the target is projected to screen space. For example,
            // a target at (2,0,5) projects (2,1,5). The position is set once, on init.
            var newPos = _cam.WorldToScreenPoint(_target.position + Vector3.up);
            // Keeping the popup's own z means only its screen x and y change.
            newPos.z = transform.position.z;
            transform.position = newPos;
        }

        private void SetCostTexts(UnlockPatchTooltipParameters popupsParams)
        {
            // Only the hard-currency part of the cost is shown.
            var cost = Trades.CostHelper.GetHcAmount(popupsParams.Cost);
            var spotsQuantity = popupsParams.SpotsQuantity;
            // Labels read the "quantity" and "spotsQuantity" template keys.
            LocalizationHelper.RefreshTemplateLabels(gameObject, new Dictionary<string, object>
            {
                {"quantity", cost},
                {"spotsQuantity", spotsQuantity}
            });
        }

        void OnBuy()
        {
            ClosePopup(UIPopupResult.OK);
        }

        void OnBlockerClicked()
        {
            Close();
        }

        public override void OnAndroidBackKey()
        {
            ClosePopup(UIPopupResult.CANCEL);
        }
        
        protected override void OnClosing()
        {
            // The base closing logic runs first, then the close animation is triggered.
            base.OnClosing();
            
            PopupAnimator.SetTrigger(CloseAnimationTrigger);
        }
    }
}
