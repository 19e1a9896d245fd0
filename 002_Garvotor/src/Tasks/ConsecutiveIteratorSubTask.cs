/*
 * Runs the children built by CreateSubTasks one after another, each to completion before the next
 * starts, and passes on every value a child yields. A child reporting AtOnce is stepped once, and
 * the next child begins in the same frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks.Parameter;
using UnityEngine;

namespace Garvotor.Tasks
{
    public class ConsecutiveIteratorSubTask : AbstractIteratorSubTask
    {
        protected IEnumerator currentEnumerator;
        /// <summary>
        /// Points at the child currently running, so Cancel, Pause and Resume reach that child
        /// only.
        /// </summary>
        protected ISubTask currentSubTask;

        public ConsecutiveIteratorSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override IEnumerator Update()
        {
            CreateSubTasks();

            foreach (var subTask in subTasks)
            {
                currentSubTask = subTask;
                currentEnumerator = subTask.Update();
                if (subTask.AtOnce())
                {
                    currentEnumerator.MoveNext();
                }
                else
                {
                    while (currentEnumerator.MoveNext())
                    {
                        // Forwarding Current lets whatever drives this enumerator receive the
                        // child's own yield values, not just a frame break.
                        yield return currentEnumerator.Current;
                    }
                }
            }
        }

        public override void Cancel()
        {
            base.Cancel();
            if (currentSubTask != null) currentSubTask.Cancel();
        }

        public override void Pause()
        {
            base.Pause();
            if (currentSubTask != null) currentSubTask.Pause();
        }

        public override void Resume()
        {
            base.Resume();
            if (currentSubTask != null) currentSubTask.Resume();
        }
    }
}
