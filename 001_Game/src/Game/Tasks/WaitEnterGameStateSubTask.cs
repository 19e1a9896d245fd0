/*
 * Keeps the task running until the name of GameLogic's current StateLogic equals the required
 * "state" parameter, checked once per frame.
 */
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;
using JetBrains.Annotations;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    [UsedImplicitly]
    public class WaitEnterGameStateSubTask : AbstractSubTask
    {
        public WaitEnterGameStateSubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            string stateName = GetParameterValue<string>("state");
            // The comparison is exact and case-sensitive, unlike the lower-cased match in
            // SetGameplayStateSubTask. A name that never appears keeps the task waiting
            // indefinitely.
            while (MonoBehaviourSingleton<GameLogic>.Instance.StateLogic.Name != stateName)
            {
                yield return null;
            }
        }
    }
}
