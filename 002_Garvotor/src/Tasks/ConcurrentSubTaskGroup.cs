/*
 * Runs every subtask of the group at the same time. Update checks the group condition, starts all
 * subtask coroutines and then steps each one once per frame until none reports more work. Finished
 * subtasks are removed from the running list, and a flag for each subtask records which are still
 * in progress so Skip can target them.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks.Model.Definitions;

namespace Garvotor.Tasks
{
    public class ConcurrentSubTaskGroup : AbstractSubTaskGroup
    {
        private Dictionary<ISubTask, IEnumerator> enumerators;
        private List<bool> hasNext;

        public ConcurrentSubTaskGroup(AbstractSubTaskDefinition definition, List<ISubTask> tasks) : base(definition, tasks)
        {
        }

        public ConcurrentSubTaskGroup() : this(null, new List<ISubTask>())
        {
        }

        public override void Skip()
        {
            base.Skip();

            if (enumerators is null)
            {
                for (var i = 0; i < tasks.Count; i++)
                    tasks[i].Skip();
            }
            else
            {
                // hasNext[i] is paired with tasks[i] through the order in which SetupEnumerators
                // added them.
                for (var i = 0; i < enumerators.Count; i++)
                    if (hasNext[i])
                        tasks[i].Skip();
            }
        }

        public override IEnumerator Update()
        {
            if (!CanExecute()) yield break;

            SetupEnumerators();
            while (MoveNext()) yield return null;
        }

        private void SetupEnumerators()
        {
            enumerators = new Dictionary<ISubTask, IEnumerator>();
            hasNext = new List<bool>();

            for (var i = 0; i < tasks.Count; i++)
            {
                // Keyed by subtask, so a subtask instance that appears twice in the list makes Add
                // throw ArgumentException.
                enumerators.Add(tasks[i], tasks[i].Update());
                hasNext.Add(false);
            }
        }

        private bool MoveNext()
        {
            var moveNext = false;
            var index = 0;
            foreach (var pair in enumerators)
            {
                var toMove = pair.Value.MoveNext();
                if (!toMove)
                {
                    running.Remove(pair.Key);
                }
                // Example: with three subtasks where only the second still has steps, the flags
                // become false, true, false and the group keeps running.
                hasNext[index] = toMove;
                moveNext = hasNext[index] || moveNext;
                index++;
            }

            return moveNext;
        }
    }
}
