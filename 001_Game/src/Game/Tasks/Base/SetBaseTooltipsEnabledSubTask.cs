/*
 * Step that turns tooltips on or off in the base-building game state, using the required enable
 * parameter.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;

namespace Game.Tasks.Base
{
    public class SetBaseTooltipsEnabledSubTask : AbstractSubTask
    {
        public SetBaseTooltipsEnabledSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            var enable = GetParameterValue<bool>("enable");
            var gameState = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding();
            // Without a base-building state, the step does nothing and finishes.
            if (gameState != null)
            {
                gameState.SetTooltipsEnabled(enable);
            }

            yield return null;
        }
    }
}
