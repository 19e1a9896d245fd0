/*
 * Step that turns map selection on or off in the base-building game state, using the required
 * state parameter.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;
using JetBrains.Annotations;

namespace Game.Tasks.Base
{
    [UsedImplicitly]
    public class SetBaseMapSelectionStateSubTask : AbstractSubTask
    {
        public SetBaseMapSelectionStateSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            var state = GetParameterValue<bool>("state");
            var gameState = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding();
            // Without a base-building state, the step does nothing and finishes.
            if (gameState != null)
            {
                gameState.SetMapSelectionState(state);
            }

            yield return null;
        }
    }
}
