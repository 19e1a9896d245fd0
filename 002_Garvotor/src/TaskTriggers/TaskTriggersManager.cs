/*
 * A singleton that runs the service's trigger check unless SkipTaskTriggers, overridable and false
 * here, says to skip. Initialize binds the shared TaskTriggersService instance; subclasses can
 * bind another through the overload.
 */
using Garvotor.Utils;

namespace Garvotor.TaskTriggers
{
    public class TaskTriggersManager : MonoBehaviourSingleton<TaskTriggersManager>
    {
        protected TaskTriggersService taskTriggersService;

        protected override void Initialize()
        {
            Initialize(TaskTriggersService.Instance);
        }

        protected void Initialize(TaskTriggersService service)
        {
            taskTriggersService = service;
        }

        public virtual bool SkipTaskTriggers()
        {
            return false;
        }

        public void CheckTriggers()
        {
            if (!SkipTaskTriggers()) taskTriggersService.CheckTriggers();
        }
    }
}
