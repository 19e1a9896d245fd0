/*
 * Looks up an animable component by id through the task-triggers manager and either stops its
 * tweens or runs them forward or backward. When waitToEnd is set and tweens are run, the coroutine
 * waits until RunTweens invokes its completion callback; stopping never waits.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.TaskTriggers;
using JetBrains.Annotations;

namespace Game.Tasks
{
    public class RunAnimableTweenSubTask : AbstractSubTask
    {
        public RunAnimableTweenSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) { }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            var componentId = GetParameterValue<string>("componentId");
            var forward = TryGetParameterValue("forward", true);
            var waitToEnd = TryGetParameterValue("waitToEnd", false);
            var stopTweens = TryGetParameterValue("stopTweens", false);
            
            // A local captured by the callback lambda, so each run tracks only its own tween's
            // completion.
            var completed = !waitToEnd;
            IAnimableComponent animable;
            animable = GameTaskTriggersManager.GetInstance().GetAnimableComponent(componentId);
            if (stopTweens) {
                animable.StopTweens();
            }else{
                animable.RunTweens(forward, () => { completed = true; });
            }

            while (!completed && !stopTweens)
            {
                yield return null;
            }
        }
    }
}
