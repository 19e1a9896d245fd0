/*
 * Carries the MainScreenActions into a screen's OnInit. BaseBuildingScreen casts its parameters to
 * this type.
 */
using Garvotor.UI;
using Game.Logic;

namespace Game.UI
{
    public class MainScreenParameters : UIBaseParameters
    {
        public readonly MainScreenActions MainScreenActions;

        public MainScreenParameters(MainScreenActions mainScreenActions)
        {
            MainScreenActions = mainScreenActions;
        }
    }
}
