/*
 * Asks GameLogic to switch to the Home state and yields once. The task does not itself check that
 * the switch happened, so a later task that needs the new state has to wait for it, for example
 * with WaitEnterGameStateSubTask.
 */
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;
using UnityEngine.SceneManagement;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class SwitchToGameStateHome : AbstractSubTask
    {
        public SwitchToGameStateHome(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            MonoBehaviourSingleton<GameLogic>.Instance.SwitchToState(GameState.Home);
            yield return null;
        }

    }
}
