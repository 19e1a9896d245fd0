/*
 * Holds one trigger's settings: the id used as its key and success counter, the task to run, how
 * many successful runs are allowed, and its unlock conditions.
 */
using Garvotor.Locks.Definitions;

namespace Garvotor.TaskTriggers
{
    public class TaskTrigger
    {
        public TaskTrigger(string id, string taskName, int times, Lock conditions)
        {
            Id = id;
            TaskName = taskName;
            Times = times;
            Conditions = conditions;
        }

        public string Id { get; private set; }
        public string TaskName { get; private set; }
        public int Times { get; private set; }
        public Lock Conditions { get; private set; }
    }
}
