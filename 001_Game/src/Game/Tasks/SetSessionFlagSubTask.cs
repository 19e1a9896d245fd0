/*
 * Sets one session flag from the task parameters. The string "key" and the boolean "value" are
 * both required and passed straight to SessionFlags.SetFlag, after which the task yields once.
 */
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using Game.UI.Home;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class SetSessionFlagSubTask : AbstractSubTask
    {
        public SetSessionFlagSubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            string key = GetParameterValue<string>("key");
            bool value = GetParameterValue<bool>("value");

            SessionFlags.SetFlag(key, value);

            yield return null;
        }
    }
}
