/*
 * Holds the data a buy-power-up tooltip popup is opened with: the target transform, the cost, the
 * power-up with its icon and quantity, and an OnBuySuccess action.
 */
using Game.Trades;
using Game.PowerUp.Domain;
using UnityEngine;
using Garvotor.UI;
using Game.PowerUp.Presentation;
using System;

namespace Game.UI.Popups.Gameplay
{
    public class BuyPowerUpTooltipParameters : UIPopupParameters
    {
        public Transform Target;
        public Cost Cost { get; set; }
        public Action OnBuySuccess;
        public PowerUpIcon PowerUpIcon;
        public Game.PowerUp.Domain.PowerUp PowerUp;
        public int Quantity;
    }
}
