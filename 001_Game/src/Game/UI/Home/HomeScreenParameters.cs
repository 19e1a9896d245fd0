/*
 * Screen parameters holding the id of the island that the home carousel should center on.
 */
using Garvotor.UI;

namespace Game.UI.Home
{
	public class HomeScreenParameters : UIBaseParameters
	{
		public HomeScreenParameters(string centerIsland)
		{
			CenterIsland = centerIsland;
		}

		public string CenterIsland { get; private set; }
	}
}
