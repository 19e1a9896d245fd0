/*
 * Automated step that can wait for any popup to open and then waits a delay. It closes nothing
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;

namespace Game.Tasks.Auto
{
    public class AutoClosePopupPlacingSubTask : GameAutoSubtaskAbstract
    {
        public AutoClosePopupPlacingSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        protected override bool AutoEnabled()
        {
            return CheatTool.Instance.AutoTutorial ?? false;
        }

        public override IEnumerator UpdateAuto()
        {
            // waitPopupOpen defaults to false, so by default only the delay applies.
            var waitPopupOpen = TryGetParameterValue("waitPopupOpen", false);
            var delay = TryGetParameterValue("delay", 0f);

            var uiManager = MonoBehaviourSingleton<UIManager>.Instance;

            if (waitPopupOpen)
            {
                Debug.Log("Waiting a popup to Open");
                // There is no timeout: this loops every frame until a popup becomes active.
                while (!uiManager.AnyPopupActive)
                {
                    yield return null;
                }
            }

            var startTime = Time.time;

            Debug.Log("Waiting to close popup");

            // The delay is measured in Time.time, which follows the time scale; a delay of 0 still
            // yields one frame.
            while (Time.time - startTime <= delay)
            {
                yield return null;
            }
        }
    }
}
