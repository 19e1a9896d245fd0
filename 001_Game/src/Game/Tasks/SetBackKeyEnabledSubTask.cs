/*
 * Reads the required enable flag, passes it to the UI manager's SetBackKeyCloseEnabled in the
 * first frame and then yields once. The task keeps no state of its own.
 */
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using System.Collections;
using System.Collections.Generic;

namespace Game.Tasks
{
    public class SetBackKeyEnabledSubTask : AbstractSubTask
    {
        public SetBackKeyEnabledSubTask(Dictionary<string, ITaskParameter> parameters)
            : base(parameters){ }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            bool enable = GetParameterValue<bool>("enable");
            MonoBehaviourSingleton<UIManager>.Instance.SetBackKeyCloseEnabled(enable);
            yield return null;
        }
    }
}
