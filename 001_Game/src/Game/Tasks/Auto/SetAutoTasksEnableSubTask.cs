/*
 * Step that turns automated task steps on or off by setting the cheat tool's AutoTutorial flag,
 * which those steps read in AutoEnabled.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;

namespace Game.Tasks.Auto
{
    public class SetAutoTasksEnableSubTask : AbstractSubTask
    {
        public SetAutoTasksEnableSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            // enable defaults to true when the parameter is absent.
            var enable = TryGetParameterValue("enable", true);

            CheatTool.Instance.AutoTutorial = enable;
            yield return null;
        }
    }
}
