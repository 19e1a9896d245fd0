/*
 * Base for a top-level task with a small state machine held in a TaskStatus, plus sets of tags and
 * resources. Start records the four completion callbacks and moves a fresh task to Running. Cancel
 * and Skip switch state from any state and fire their callbacks, Pause and Resume toggle only
 * between Running and Paused, and Success completes only a running task. Subclasses provide the
 * Update coroutine and call Success when they finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Garvotor.Tasks
{
    public abstract class AbstractTask : ITask
    {
        /// <summary>
        /// Shared by every AbstractTask subclass, so each new status gets a sequential Id across
        /// all tasks.
        /// </summary>
        private static int count;
        protected TaskStatus status;

        public AbstractTask()
        {
            SetupStatus();
            Tags = new HashSet<string>();
            Resources = new HashSet<string>();
        }

        protected Action<ITask> OnSuccess { get; set; }
        protected Action<ITask> OnError { get; set; }
        protected Action<ITask> OnCanceled { get; set; }
        protected Action<ITask> OnSkipped { get; set; }
        public HashSet<string> Tags { get; protected set; }
        public HashSet<string> Resources { get; protected set; }
        public object Id { get; set; }

        public void Require(string resource)
        {
            Resources.Add(resource);
        }

        public virtual void Start(Action<ITask> OnSuccess, Action<ITask> OnCanceled, Action<ITask> OnSkipped, Action<ITask> OnError)
        {
            this.OnSuccess = OnSuccess;
            this.OnError = OnError;
            this.OnCanceled = OnCanceled;
            this.OnSkipped = OnSkipped;
            // Only a task that has not started is switched on; calling Start again on a paused or
            // finished task just replaces the callbacks.
            if (status.State == TaskState.NotInitiated) status.State = TaskState.Running;
        }

        public virtual void Cancel()
        {
            // Cancel and Skip do not check the current state, so even a succeeded task can be
            // marked cancelled.
            status.State = TaskState.Cancelled;
            if (OnCanceled != null) OnCanceled(this);
        }

        public virtual void Skip()
        {
            status.State = TaskState.Skipped;
            if (OnSkipped != null) OnSkipped(this);
        }

        public virtual void Pause()
        {
            if (status.State == TaskState.Running)
                status.State = TaskState.Paused;
        }

        public virtual void Resume()
        {
            if (status.State == TaskState.Paused) status.State = TaskState.Running;
        }

        public abstract IEnumerator Update();

        protected void SetupStatus()
        {
            status = new TaskStatus(this);
            status.Id = count++;
        }

        protected virtual void Success()
        {
            // Completing a task that is paused, cancelled or already succeeded throws
            // InvalidOperationException instead of firing OnSuccess.
            if (status.State == TaskState.Running)
            {
                status.State = TaskState.Succeeded;
                if (OnSuccess != null) OnSuccess(this);
            }
            else
            {
                var message = string.Format("TaskStatus on {0}: A running task cant be completed twice.",
                    status.State.ToString());
                throw new InvalidOperationException(message);
            }
        }

        public TaskStatus GetStatus()
        {
            return status;
        }
    }
}
