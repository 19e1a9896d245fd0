/*
 * Carousel content for the hypercube entry. It needs no setup, always allows the play button, and
 * on press passes the click to the HypercubeView in its children.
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
	public class HypercubeItemContent : CarouselItemContent
	{
        public override void Init(CarouselItemIdentifier itemIdentifier) { }

		public override void Pressed()
		{
			GetComponentInChildren<HypercubeView>().OnHypercubeClicked();
		}

		public override bool CanShowPlayButton()
		{
			return true;
		}
	}
}
