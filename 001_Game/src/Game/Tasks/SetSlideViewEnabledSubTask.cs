/*
 * Turns swiping on or off on whichever of two screens is active. The slide view of
 * BaseBuildingScreen and the carousel of HomeScreen both get the "enable" parameter, and a screen
 * that is not active is skipped.
 */
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using Game.UI;
using Game.UI.Home;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class SetSlideViewEnabledSubTask : AbstractSubTask
    {
        public SetSlideViewEnabledSubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            bool enable = GetParameterValue<bool>("enable");
            BaseBuildingScreen screen = MonoBehaviourSingleton<UIManager>.Instance.GetActiveScreen("BaseBuildingScreen") as BaseBuildingScreen;
            if (screen != null)
            {
                // Only the base-building screen's previous setting is saved, under "prevState",
                // and only when that screen is active. The home carousel's prior state is not
                // recorded.
                TrySetParameterValue("prevState", screen.GetSlideViewEnabled());
                screen.SetSlideViewEnabled(enable);
            }

            HomeScreen homeScreen = MonoBehaviourSingleton<UIManager>.Instance.GetActiveScreen(HomeScreen.SCREEN_NAME) as HomeScreen;
            if (homeScreen != null)
            {
                homeScreen.SetCarouselEnabled(enable);
            }

            yield return null;
        }

    }
}
