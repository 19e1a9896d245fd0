/*
 * Popup parameters for a spot's options tooltip: the target transform, the spot, replace and
 * remove callbacks, and a height offset.
 */
using System;
using Garvotor.UI;
using Game.Data.Player.Base;
using UnityEngine;

namespace Game.UI.Popups.BasePopup
{
	public class SpotOptionsTooltipParameters : UIPopupParameters
	{
		public Transform Target { get; set; }
		public Spot Spot;
		public Action OnReplace;
		public Action OnRemove;
		public Vector3 TooltipHightOffset { get; set; }
	}
}
