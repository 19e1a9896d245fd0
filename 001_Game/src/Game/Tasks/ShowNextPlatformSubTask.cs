/*
 * Tells the running gameplay's Constructor to show its next platform, then yields once. It takes
 * no parameters and needs the gameplay state to exist, since GetGameStateGamePlay's result is used
 * without a null check.
 */
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class ShowNextPlatformSubTask : AbstractSubTask
    {
        public ShowNextPlatformSubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay().Constructor.ShowNextPlatform();
            yield return null;
        }

    }
}
