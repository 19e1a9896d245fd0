/*
 * Shows a glitch screen for a set time and keeps the task running for that same time. Update reads
 * "duration" (1 second when absent) and starts a separate coroutine on CoroutineRunner. That
 * coroutine opens GlitchScreen2 at the end of the frame and closes it after the duration, while
 * Update polls Time.time until the duration has passed.
 */
using Game.UI;
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine.Assertions;
using UnityEngine;
using Game.Utils;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class ShowGlitchSubTask : AbstractSubTask
    {
        private float duration;
        public ShowGlitchSubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            duration = TryGetParameterValue("duration", 1.0f);
            CoroutineRunner.Instance.StartCoroutine(DoGlitchAndContinue(duration));
            float startTime = Time.time;
            // Because the check uses <=, the loop still yields once when duration is zero.
            while (Time.time - startTime <= duration)
            {
                yield return null;
            }
        }

        IEnumerator DoGlitchAndContinue(float duration)
        {
            yield return new WaitForEndOfFrame();
            UIManager.Instance.ShowScreen("GlitchScreen2", new GlitchScreen2Parameters());
            yield return new WaitForSeconds(duration);
            UIManager.Instance.GetActiveScreen("GlitchScreen2").Close();
        }

    }
}
