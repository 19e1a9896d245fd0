/*
 * Waits until post-challenge actions have finished in whichever of the main map, base-building and
 * island-map states exist. The three states are fetched once at the start and waited on in that
 * fixed order, each by polling PostChallengeActionsFinished every frame. States that are null are
 * skipped, and a final yield adds one more frame.
 */
using System.Collections;
using Game.Logic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class WaitMainStateFinishPostChallengeActionsSubTask : AbstractSubTask
    {
        public WaitMainStateFinishPostChallengeActionsSubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            // References are taken only once, so a state created after this point is not waited
            // on. A state whose actions have already finished adds no extra frames.
            GameStateMap gameStateMain = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain();
            GameStateBaseBuilding gameStateBase = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding();
            GameStateIslandMap gameStateIslandMap = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateIslandMap();
            if (gameStateMain != null)
            {
                while (!gameStateMain.PostChallengeActionsFinished)
                {
                    yield return null;
                }
            }

            if (gameStateBase != null)
            {
                while (!gameStateBase.PostChallengeActionsFinished)
                {
                    yield return null;
                }
            }
            
            if (gameStateIslandMap != null)
            {
                while (!gameStateIslandMap.PostChallengeActionsFinished)
                {
                    yield return null;
                }
            }
            yield return null;
        }
    }
}
