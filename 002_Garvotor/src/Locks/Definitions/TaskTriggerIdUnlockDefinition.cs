/*
 * Unlock condition keyed by a task trigger id with optional IsEquals and IsLowerThan numbers; its
 * checker decides how they are compared.
 */
namespace Garvotor.Locks.Definitions
{
    public class TaskTriggerIdUnlockDefinition : IUnlockDefinition
    {
        public TaskTriggerIdUnlockDefinition(string taskTriggerId, int? isEquals, int? isLowerThan)
        {
            TaskTriggerId = taskTriggerId;
            IsEquals = isEquals;
            IsLowerThan = isLowerThan;
        }

        public string Name
        {
            get { return "taskTriggerId"; }
        }

        public string ParamsStr
        {
            // Null numbers format as empty: (t1, 3, null) gives "TaskTriggerId t1 IsEquals 3
            // IsLowerThan ".
            get { return string.Format("TaskTriggerId {0} IsEquals {1} IsLowerThan {2}", TaskTriggerId, IsEquals, IsLowerThan); }
        }

        public string TaskTriggerId { get; private set; }
        public int? IsEquals { get; private set; }
        public int? IsLowerThan { get; private set; }
    }
}
