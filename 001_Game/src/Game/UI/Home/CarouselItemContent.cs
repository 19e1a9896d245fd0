/*
 * Base type for the content inside a carousel item. Each frame it gets the item's horizontal
 * distance from center; the base version ignores it. It handles presses and decides whether the
 * shared play button may show.
 */
using Assets.Scripts.Game.UI.Screens.MainScreen.map;
using Assets.Scripts.Game.UI.Screens.MainScreen.map.Hypercube;
using Garvotor.Utils.Assets;
using Game.DailyReward.Action;
using Game.Logic;
using Game.PlayerData;
using Game.Facades;
using UnityEngine;

namespace Game.UI.Home
{
	public abstract class CarouselItemContent : MonoBehaviour
	{
		public abstract void Init(CarouselItemIdentifier itemIdentifier);
		public virtual  void CustomUpdate(float centerDistance) { }
		public abstract void Pressed();
		public abstract bool CanShowPlayButton();
	}
}
