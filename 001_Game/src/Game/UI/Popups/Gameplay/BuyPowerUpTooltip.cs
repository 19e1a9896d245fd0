/*
 * A tooltip popup that offers to buy a quantity of a power-up for hard currency. OnPopupInit reads
 * the typed parameters, fills the labels, places the panel at the target's world position and
 * pauses the gameplay constructor. Each exit resumes the game: buying, tapping the blocker or
 * pressing back. When the purchase fails for lack of funds, the game resumes only when the
 * follow-up message popup closes. A successful purchase sends an analytics event and calls the
 * caller's success callback.
 */
using System;
using System.Collections.Generic;
using Garvotor.Localization;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Api;
using Game.Logic;
using Game.PowerUp.Domain;
using Game.PowerUp.Presentation;
using Game.Trades;
using Game.UI;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Popups.Gameplay
{
    public class BuyPowerUpTooltip : UIPopup
    {
        private Camera _cam;

        public const string POPUP_NAME = "ToolTipPowerUp";

        public Transform Container;
        public Image IconSprite;
        public Button BuyButton;
        public Button Blocker;

        private Transform _target;
        private Action _onBuySuccess;
        private PowerUp.Domain.PowerUp _powerUp;
        private int _quantity;
        private Cost _cost;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            base.OnPopupInit(parameters);

            // The parameters must be BuyPowerUpTooltipParameters; any other type makes this cast
            // throw.
            var realParameters = (BuyPowerUpTooltipParameters) parameters;
            _powerUp = realParameters.PowerUp;
            _quantity = realParameters.Quantity;
            _cost = realParameters.Cost;

            BuyButton.onClick.AddListener(OnBuy);
            Blocker.onClick.AddListener(OnBlockerClicked);
            _target = realParameters.Target;
            _onBuySuccess = realParameters.OnBuySuccess;
            
            InitTexts();
            
            // The panel is moved to the target's world position once, at open time.
            Container.position = _target.position;

            IconSprite.sprite = realParameters.PowerUpIcon.Icon;
            IconSprite.SetNativeSize();

            // Gameplay stays paused while the tooltip is open; every close path below resumes it.
            GameLogic.Instance.GetGameStateGamePlay().Constructor.StopGame();
        }

        private void InitTexts()
        {
            // Fills the "cost", "name" and "quantity" placeholders of every template label under
            // this popup. The cost is the hard-currency amount taken from the Cost.
            var replace = new Dictionary<string, object>(){
                {"cost", CostHelper.GetHcAmount(_cost)},
                {"name", _powerUp.Type.ToString()},
                {"quantity", _quantity}
            };
            
            LocalizationHelper.RefreshTemplateLabels(gameObject, replace);
        }

        private void OnBuy()
        {
            // The purchase goes through the commands manager, and the popup reacts only in the
            // validation callback.
            GameInstances.commandsManager.BuyPowerUp(_powerUp, _quantity, OnValidateBuy);
        }

        private void OnValidateBuy(Validation validation)
        {
            // On success, the analytics event is sent while the constructor still holds the
            // current blueprint, then the game resumes and the success callback runs.
            if (validation.Success)
            {
                SendEvent();
                GameLogic.Instance.GetGameStateGamePlay().Constructor.ResumeGame();
                _onBuySuccess.Invoke();
            }
            else if (validation.Cause == RejectCause.CantAfford)
            {
                // For lack of funds, the game stays paused until the "NO_GEMS" message closes.
                MessagePopup.Show("NO_GEMS", "NO_GEMS",
                    (popup, result) =>
                    {
                        GameLogic.Instance.GetGameStateGamePlay().Constructor.ResumeGame();
                    });
            }
            else
            {
                GameLogic.Instance.GetGameStateGamePlay().Constructor.ResumeGame();
            }
            
            // The tooltip closes in every branch, so the message popup outlives it.
            Close();
        }

        private void SendEvent()
        {
            // The event carries the power-up type, the current blueprint id and the model type as
            // a string.
            var gameVoxelConstructor = GameLogic.Instance.GetGameStateGamePlay().Constructor;
            var blueprintId = gameVoxelConstructor.BluePrintDefinition.Id;
            var modelType = gameVoxelConstructor.GetCurrentModelType().ToString();
            GameInstances.analyticsManager.SendEvent(Metrics.MetricEvents.EVENT_MONT_BUY_POWERUP,
                Metrics.MetricsDataGenerator.DataForPowerUp(_powerUp.Type, blueprintId, modelType));
        }

        protected override void OnPopupClosed()
        {
            base.OnPopupClosed();
        }
        
        /// <summary>
        /// Tapping outside cancels without buying and resumes play.
        /// </summary>
        private void OnBlockerClicked()
        {
            GameLogic.Instance.GetGameStateGamePlay().Constructor.ResumeGame();
            Close();
        }

        public override void OnAndroidBackKey()
        {
            GameLogic.Instance.GetGameStateGamePlay().Constructor.ResumeGame();
            ClosePopup(UIPopupResult.CANCEL);
        }
    }
}
