/*
 * Removes the session flag named by the required key parameter through SessionFlags.RemoveFlag,
 * then finishes after a single yield.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;

namespace Game.Tasks
{
    public class ClearSessionFlagSubTask : AbstractSubTask
    {
        public ClearSessionFlagSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }
        public override IEnumerator Update()
        {
            string key = GetParameterValue<string>("key");

            SessionFlags.RemoveFlag(key);

            yield return null;
        }   
    }
}
