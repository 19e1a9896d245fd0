/*
 * Forwards trigger checks and completion-count queries to the shared task-trigger service, so game
 * code can reach it through the facade layer.
 */
using Garvotor.TaskTriggers;
using Game.Data;
using Game.Data.Player;
using Game.Facades;

namespace Game.Facades
{
    public class TriggersFacade : AbstractFacade<TriggersFacade>
    {
        public void CheckTriggers()
        {
            TaskTriggersService.Instance.CheckTriggers();
        }

        public int GetCompletedCount(string triggerName)
        {
            return TaskTriggersService.Instance.GetTaskTriggersTimesCompleted(triggerName);
        }
    }
}
