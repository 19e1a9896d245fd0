/*
 * Task step that plays an animation on one or more animable components, looked up through the task
 * triggers manager.
 */
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.TaskTriggers;

namespace Game.Tasks
{
    public class AnimAnimableComponentSubTask : AbstractSubTask
    {
        public AnimAnimableComponentSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override System.Collections.IEnumerator Update()
        {
            var componentIds = GetParameterValue<string>("componentId");
            // The animation is "default" when the parameter is not set.
            var animation = TryGetParameterValue<string>("animation", "default");
            // The componentId parameter may list several ids separated by commas, so "door,lamp"
            // animates both. Spaces are not trimmed.
            var componentIdsArray = componentIds.Split(',');
            foreach (var componentId in componentIdsArray)
            {
                var component = GameTaskTriggersManager.GetInstance().GetAnimableComponent(componentId);
                // Ids with no registered component are skipped without logging.
                if (component != null)
                {
                    component.DoAnimation(animation);
                }
            }

            yield return null;
        }
    }
}
