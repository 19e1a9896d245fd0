/*
 * Controls notification counters on the active BaseBuildingScreen. With "pause" true it pauses
 * notifications; otherwise it refreshes each counter named in the comma-separated "counter"
 * parameter.
 */
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using Game.UI;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class SetStateNotificationsCounterSubTask : AbstractSubTask
    {
        public SetStateNotificationsCounterSubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            bool pause = TryGetParameterValue("pause", false);

            BaseBuildingScreen screen = MonoBehaviourSingleton<UIManager>.Instance.GetActiveScreen("BaseBuildingScreen") as BaseBuildingScreen;
            // Without an active base-building screen the task ends at once, and "counter" is never
            // read.
            if(screen == null)
            {
                yield break;
            }
            if(pause)
            {
                screen.PauseNotifications();
            }
            else
            {
                // "counter" is required only on this branch. Of the listed names only "Inventory"
                // is acted on, matched case-sensitively: "Inventory,Shop" refreshes the map
                // inventory notification and ignores "Shop".
                string counter = GetParameterValue<string>("counter");
                string[] counters = counter.Split(',');
                foreach (string c in counters)
                {
                    if(c.Equals("Inventory"))
                    {
                        screen.RefreshMapInventoryNotification();
                    }
                }
            }

            yield return null;
        }

    }
}
