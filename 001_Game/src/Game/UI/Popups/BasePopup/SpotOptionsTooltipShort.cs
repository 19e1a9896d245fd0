/*
 * Tooltip with remove and replace actions for a base spot. Init reads the spot and callbacks from
 * SpotOptionsTooltipParameters and disables replace when the spot's inventory item is SHINY. It
 * then plays the matching open clip, using the "B" variant when replace is unavailable. Remove and
 * Replace close at once and then call their callbacks. A blocker tap plays the close clip, and the
 * "CloseAnimEnd" event then closes the popup.
 */
using System;
using Garvotor.UI;
using UnityEngine;
using UnityEngine.UI;
using Game.Facades;
using Game.Data.Player.Base;
using Game.Data.Player.Inventory;
using Game.Utils;

namespace Game.UI.Popups.BasePopup
{
    public class SpotOptionsTooltipShort : UIPopup
    {
        public const string POPUP_NAME = "PopupToolTipOptionsShort";
    
        private const string OPEN_ANIMATION_TRIGGER = "Open";
        private const string CLOSE_ANIMATION_TRIGGER = "Close";
        private const string CLOSE_ANIMATION_STATE_NAME = "PopupToolTipOptionsClose";

        public Button RemoveButton;
        public Button ReplaceButton;
        public Button Blocker;
        public Animator PopupAnimator;

        private Spot _spot;
        private Transform _target;
        private Camera cam;

        private Action _onReplace;
        private Action _onRemove;

        /// <summary>
        /// The popup uses its own Blocker button instead of the base blocker.
        /// </summary>
        public override bool UseBlocker { get { return false; } }

        /// <summary>
        /// The inventory item is looked up again on every read, so this reflects the item's current
        /// rarity.
        /// </summary>
        private bool ReplaceEnabled => InventoryFacade.Instance.GetItemByBlueprintId(_spot.BlueprintId).Rarity !=
                             ModelRarity.SHINY;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            base.OnPopupInit(parameters);
            cam = Camera.main;

            RemoveButton.onClick.AddListener(OnRemove);
            ReplaceButton.onClick.AddListener(OnReplace);
            Blocker.onClick.AddListener(OnBlockerClicked);

            // The parameters must be SpotOptionsTooltipParameters, or the cast throws.
            var p = (SpotOptionsTooltipParameters) parameters;
            _target = p.Target;
            _onReplace = p.OnReplace;
            _onRemove = p.OnRemove;
            _spot = p.Spot;
            ReplaceButton.interactable = InventoryFacade.Instance.GetItemByBlueprintId(_spot.BlueprintId).Rarity != ModelRarity.SHINY;

            if (ReplaceEnabled)
            {
                PopupAnimator.Play("PopupToolTipOptionsShortOpen");
            }
            else
            {
                PopupAnimator.Play("PopupToolTipOptionsShortOpenB");
            }
            GetComponent<AnimationEventListener>().AddAction("CloseAnimEnd", Close);
        }

        void OnReplace()
        {
            // The popup closes before the callback runs, so the callback acts with this tooltip
            // already dismissed.
            Close();
            _onReplace();
        }

        void OnRemove()
        {
            Close();
            _onRemove();
        }
    
        private void OnBlockerClicked()
        {
            AnimateAndClose();
        }

        private void AnimateAndClose()
        {
            // If the close state is already playing, the method returns so repeated blocker taps
            // do not restart it.
            if (PopupAnimator.GetCurrentAnimatorStateInfo(0).IsName(CLOSE_ANIMATION_STATE_NAME))
            {
                return;
            }
            this.enabled = false;

            // The buttons are disabled so neither action can fire while the close animation plays.
            RemoveButton.enabled = false;
            ReplaceButton.enabled = false;
            PopupAnimator.SetTrigger(CLOSE_ANIMATION_TRIGGER);
            // The close clip variant must match the open variant chosen in OnPopupInit.
            if (ReplaceEnabled)
            {
                PopupAnimator.Play(CLOSE_ANIMATION_STATE_NAME);
            }
            else
            {
                PopupAnimator.Play("PopupToolTipOptionsCloseB");
            }
        }

        public override void OnAndroidBackKey()
        {
            ClosePopup(UIPopupResult.CANCEL);
        }
    }
}
