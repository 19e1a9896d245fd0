/*
 * Automated step that adds hard currency and then soft currency through the commands manager,
 * pausing after each grant. It reports itself enabled only when the cheat tool's AutoTutorial flag
 * is set.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Utils;
using UnityEngine;

namespace Game.Tasks.Auto
{
    public class AutoBuyCurrencySubTask : AutoAbstractSubTask
    {
        public AutoBuyCurrencySubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        protected override bool AutoEnabled()
        {
            // A null flag counts as disabled.
            return CheatTool.Instance.AutoTutorial ?? false;
        }

        public override IEnumerator UpdateAuto()
        {
            // Each amount defaults to 0, and an amount of 0 or less skips that grant along with
            // its wait.
            var softCurrencyToBuy = TryGetParameterValue("sc", 0);
            var hardCurrencyToBuy = TryGetParameterValue("hc", 0);
            var wait = TryGetParameterValue("wait", 0f);
            var startTime = Time.time;
            if (hardCurrencyToBuy > 0)
            {
                GameInstances.commandsManager.AddFunds("hc", hardCurrencyToBuy);
                // Waits wait seconds of scaled game time. Because the check uses <=, even a wait
                // of 0 yields at least one frame.
                while (Time.time - startTime <= wait)
                {
                    yield return null;
                }
            }

            if (softCurrencyToBuy > 0)
            {
                GameInstances.commandsManager.AddFunds("sc", softCurrencyToBuy);
                // The timer restarts here so the second grant gets its own full wait.
                startTime = Time.time;
                while (Time.time - startTime <= wait)
                {
                    yield return null;
                }
            }

            yield return null;
        }
    }
}
