/*
 * Automated step that waits a delay and then simulates a tap on the animable component with the
 * given id.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.TaskTriggers;
using UnityEngine;

namespace Game.Tasks.Auto
{
    public class AutoTapAnimableObjSubTask : GameAutoSubtaskAbstract
    {
        public AutoTapAnimableObjSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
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
            var startTime = Time.time;
            var delay = TryGetParameterValue("delay", 0f);
            // The id parameter is required, since it is read without a default, while the delay
            // defaults to 0.
            var id = GetParameterValue<string>("id");

            // Waits in scaled game time; the <= check means at least one frame passes.
            while (Time.time - startTime <= delay)
            {
                yield return null;
            }

            var animable = GameTaskTriggersManager.GetInstance().GetAnimableComponent(id);
            // An unknown id is ignored without logging, and the step simply ends.
            if (animable != null)
            {
                Debug.LogFormat("Tap object {0}", id);
                animable.OnTap();
            }
        }
    }
}
