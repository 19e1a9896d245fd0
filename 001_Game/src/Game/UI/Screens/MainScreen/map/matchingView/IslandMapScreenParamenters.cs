/*
 * Carries the island id into IslandMapScreen when that screen is opened.
 */
using Garvotor.UI;

namespace Game.UI.Screens.MainScreen.map.matchingView
{
    public class IslandMapScreenParamenters : UIBaseParameters
    {
        public string IslandId { get; set; }
    }
}
