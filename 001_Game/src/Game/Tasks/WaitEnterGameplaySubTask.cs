/*
 * Keeps the task running until GameLogic returns a gameplay state, polled once per frame. When one
 * already exists, the task ends without yielding at all.
 */
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class WaitEnterGameplaySubTask : AbstractSubTask
    {
        public WaitEnterGameplaySubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            while (MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay() == null)
            {
                yield return null;
            }
        }
    }
}
