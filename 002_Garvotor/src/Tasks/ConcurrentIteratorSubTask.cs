/*
 * Runs all children built by CreateSubTasks side by side. Each child's Update is started up front;
 * children reporting AtOnce are stepped once and dropped, and the rest are advanced together once
 * per frame until every one has finished. Values the children yield are discarded, and this
 * enumerator yields null once per frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks.Parameter;
using Garvotor.Tasks.Settings.Mappers.Resolver;
using UnityEngine;

namespace Garvotor.Tasks
{
    public class ConcurrentIteratorSubTask : AbstractIteratorSubTask
    {
        protected IEnumerator currentEnumerator;
        protected ISubTask currentSubTask;

        public ConcurrentIteratorSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override IEnumerator Update()
        {
            CreateSubTasks();
            var enumerators = new List<IEnumerator>();

            foreach (var subTask in subTasks)
            {
                currentSubTask = subTask;
                var enumerator = subTask.Update();
                if (currentSubTask.AtOnce()) enumerator.MoveNext();
                else enumerators.Add(enumerator);
            }

            bool hasNext;
            do
            {
                hasNext = false;
                // MoveNext is called before the OR, so no enumerator is skipped after an earlier
                // one has reported more work.
                foreach (var enumerator in enumerators) hasNext = enumerator.MoveNext() || hasNext;

                if (hasNext) yield return null;
            } while (hasNext is true);
        }

        /// <summary>
        /// currentSubTask ends up as the last child started, so cancel, pause and resume reach that
        /// one child.
        /// </summary>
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
