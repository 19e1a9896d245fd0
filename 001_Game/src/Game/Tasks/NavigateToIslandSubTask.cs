/*
 * Scrolls the home screen carousel to the given island and waits frame by frame until the scroll
 * callback reports completion.
 */
using System.Collections.Generic;
using System.Collections;
using JetBrains.Annotations;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Game.UI.Home;

namespace Game.Tasks
{

	[UsedImplicitly]
	public class NavigateToIslandSubTask : AbstractSubTask
	{
		public NavigateToIslandSubTask (Dictionary<string, ITaskParameter> parameters) : base(parameters) {}

		public override bool AtOnce()
		{
			return false;
		}

		public override IEnumerator Update()
		{
			bool complete = false;
			string islandId = GetParameterValue<string>("islandId");
			HomeScreen homeScreen = UIManager.Instance.GetActiveScreen(HomeScreen.SCREEN_NAME) as HomeScreen;
			if (homeScreen != null)
			{
				homeScreen.Carousel.ScrollToIsland(islandId, delegate
				{
					complete = true;
				});
			}
			else
			{
				// Without an active home screen there is nothing to scroll, so the sub-task ends
				// without waiting.
				complete = true;
			}
			while (!complete)
			{
				yield return null;
			}
		}
	}
}
