/*
 * Keeps the task running until GameLogic returns a base-building state, checking once per frame.
 * If that state already exists, the loop is skipped and the task ends without yielding.
 */
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class WaitEnterBaseBuildingSubTask : AbstractSubTask
    {
        public WaitEnterBaseBuildingSubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            while (MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding() == null)
            {
                yield return null;
            }
        }
    }
}
