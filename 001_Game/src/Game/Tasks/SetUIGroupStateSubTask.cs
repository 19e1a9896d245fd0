/*
 * Shows or hides named UI groups on the currently visible screen. Both "visible" and the
 * comma-separated "group" list are required, and the same visibility is applied to every listed
 * group.
 */
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class SetUIGroupStateSubTask : AbstractSubTask
    {
        public SetUIGroupStateSubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            bool visible = GetParameterValue<bool>("visible");

            string groupStr = GetParameterValue<string>("group");
            // For example, "top,bottom" with visible false hides both groups. Names are not
            // trimmed, so a space after a comma becomes part of the name.
            string[] groupsArray = groupStr.Split(',');
            UIScreen screen = MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen();

            foreach(string group in groupsArray)
            {
                screen.SetGroupVisible(group, visible);
            }

            yield return null;
        }

    }
}
