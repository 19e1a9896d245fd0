/*
 * Waits until the visible BaseBuildingScreen reports that a named subscreen was shown. Update
 * subscribes to the screen's OnShowSubScreen event and polls Completed every frame. The handler
 * sets Completed and unsubscribes when the shown screen's name equals the "subscreen" parameter,
 * and Cancel unsubscribes as well.
 */
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.UI.Events;
using Garvotor.Utils;
using Game.UI;
using Game.UI.Home;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class WaitSubscreenSubTask : AbstractSubTask
    {
        private BaseBuildingScreen _baseBuildingScreen;

        public WaitSubscreenSubTask(ParametersDictionary parameters)
            : base(parameters)
        {
            
        }

        public override bool AtOnce()
        {
            return false;
        }

        public bool Completed { get; protected set; }
        public string SubscreenName { get; protected set; }

        public override IEnumerator Update()
        {
            SubscreenName = GetParameterValue<string>("subscreen");
            // The visible screen must be a BaseBuildingScreen. Any other screen makes the cast
            // give null, and the subscription on the next line then throws.
            _baseBuildingScreen = MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen() as BaseBuildingScreen;
            _baseBuildingScreen.OnShowSubScreen += OnShowSubscreen;
            while(!Completed)
            {
                yield return null;
            }
        }

        void OnShowSubscreen(object sender, ShowScreenEventArgs args)
        {
            // The match is exact, so when other subscreens open the subscription stays in place.
            if(args.ScreenName == SubscreenName)
            {
                Completed = true;
                _baseBuildingScreen.OnShowSubScreen -= OnShowSubscreen;
            }
        }

        public override void Cancel()
        {
            _baseBuildingScreen.OnShowSubScreen -= OnShowSubscreen;
        }
    }
}
