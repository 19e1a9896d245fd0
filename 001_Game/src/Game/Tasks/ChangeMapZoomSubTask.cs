/*
 * Step whose update yields once and ends; it reads no parameters and changes no state.
 */
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;

namespace Game.Tasks
{
    public class ChangeMapZoomSubTask : AbstractSubTask
    {
        public ChangeMapZoomSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override System.Collections.IEnumerator Update()
        {
            yield return null;
        }
    }
}
