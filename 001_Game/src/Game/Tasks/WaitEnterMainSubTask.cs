/*
 * Keeps the task running until GameLogic returns a main map state, polled every frame. When that
 * state already exists, the loop body never runs and no frame is spent.
 */
using System.Collections;
using Game.Logic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class WaitEnterMainSubTask : AbstractSubTask
    {
        public WaitEnterMainSubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            while (MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain() == null)
            {
                yield return null;
            }
        }
    }
}
