/*
 * Starts the tutorial level by calling PlayTutorialLevel on the base-building state, then yields
 * once. It takes no parameters. The base-building state has to exist, because the returned state
 * is used without a null check.
 */
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;
using System.Collections;
using System.Collections.Generic;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class ShowGameplaySubTask : AbstractSubTask
    {
        public ShowGameplaySubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            GameStateBaseBuilding gameState = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding();
            gameState.PlayTutorialLevel();
            yield return null;
        }
    }
}
