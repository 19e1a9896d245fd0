/*
 * Runs its subtasks one after another inside a single coroutine, and keeps the one currently
 * executing in the running list.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks.Model.Definitions;

namespace Garvotor.Tasks
{
    public class ConsecutiveSubTaskGroup : AbstractSubTaskGroup
    {
        public ConsecutiveSubTaskGroup(AbstractSubTaskDefinition definition, List<ISubTask> tasks) : base(definition, tasks)
        {
        }

        /// <summary>
        /// Creates an empty group with no definition.
        /// </summary>
        public ConsecutiveSubTaskGroup() : this(null, new List<ISubTask>())
        {
        }

        public override IEnumerator Update()
        {
            // CanExecute comes from the base class, and a false result ends the group without
            // running any subtask.
            if (!CanExecute()) yield break;

            for (var i = 0; i < tasks.Count; i++)
            {
                var subTask = tasks[i];
                running.Add(subTask);
                var routine = subTask.Update();
                if (subTask.AtOnce())
                {
                    // An instant subtask is advanced once and never yielded, so consecutive
                    // instant subtasks all finish within the same step of this coroutine.
                    routine.MoveNext();
                }
                else
                {
                    while (routine.MoveNext()) yield return routine.Current;
                }
                running.Remove(subTask);
            }
        }
    }
}
