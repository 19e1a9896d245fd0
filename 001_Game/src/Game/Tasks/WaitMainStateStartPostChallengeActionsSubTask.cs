/*
 * Waits until post-challenge actions have started, first in the main map state and then in the
 * base-building state, each only if it existed when the task began. Unlike the finish variant, the
 * island-map state is not checked and there is no trailing yield.
 */
using System.Collections;
using Game.Logic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class WaitMainStateStartPostChallengeActionsSubTask : AbstractSubTask
    {
        public WaitMainStateStartPostChallengeActionsSubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            // If neither state exists, the task ends immediately without yielding.
            GameStateMap gameStateMain = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain();
            GameStateBaseBuilding gameStateBase = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding();
            if (gameStateMain != null)
            {
                while (!gameStateMain.PostChallengeActionsStarted)
                {
                    yield return null;
                }
            }

            if (gameStateBase != null)
            {
                while (!gameStateBase.PostChallengeActionsStarted)
                {
                    yield return null;
                }
            }
        }
    }
}
