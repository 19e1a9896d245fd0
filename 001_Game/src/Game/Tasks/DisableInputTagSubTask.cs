/*
 * Disables every input tag listed in the comma-separated filters parameter on the InputManager
 * singleton.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Inputs;
using Garvotor.Utils;
using System.Linq;

namespace Game.Tasks
{
    public class DisableInputTagSubTask : AbstractSubTask
    {
        public DisableInputTagSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }
        public override IEnumerator Update()
        {
            var filters = GetParameterValue<string>("filters");
            // Split does not trim, so "a, b" yields the tags "a" and " b" with a leading space,
            // and an empty string yields one empty tag.
            var filtersList = filters.Split(',').ToList();
            var inputManager = MonoBehaviourSingleton<InputManager>.Instance;
            filtersList.ForEach(filter => {
                inputManager.DisableTag(filter);
            });
            yield return null;
        }   
    }
}
