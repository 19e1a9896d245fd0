/*
 * Tracks one task's state and end callbacks, and forwards Cancel, Skip, Pause and Resume to the
 * task through a weak reference. The boolean properties are all derived from State, so they change
 * only when State is set. TaskManager assigns Scope during Execute, and when the task ends it
 * copies and runs EndCallbacks before calling CleanCallbacks.
 */
using System;
using System.Collections.Generic;
using Garvotor.Tasks.Parameter;
using Newtonsoft.Json;

namespace Garvotor.Tasks
{
	public class TaskStatus 
	{
	    /// <summary>
	    /// Weak so the status does not keep its task alive; once the task is collected, GetTask
	    /// returns null and the control methods do nothing.
	    /// </summary>
	    private WeakReference weakTask;
        public readonly List<EndCallbackDelegate> EndCallbacks;
        private TaskParameterList parameters;

		//
		// - Properties
		//
		
		public string ErrorMsg {get; set;}
		public TaskState State { get; set; }
		public bool Cancelled { get { return State == TaskState.Cancelled; } }
		public bool Failed  { get { return State == TaskState.Failed; } }
		public bool Succeeded { get { return State == TaskState.Succeeded; } }
		public bool NotStarted { get { return State == TaskState.NotStarted; } }
		public bool Running { get { return State == TaskState.Running; } }
        public bool Paused { get { return State == TaskState.Paused; } }
        public bool Skipped { get { return State == TaskState.Skipped; } }
        /// <summary>
        /// True for any of the four end states, and TaskManager stops stepping a task once this
        /// holds.
        /// </summary>
        public bool Completed { get { return State == TaskState.Succeeded || State == TaskState.Failed || State == TaskState.Cancelled || State == TaskState.Skipped; } }
        
        public TaskParameterList Parameters
        {
            get { return parameters; }
        }

		public int Id { get; set; }
		/// <summary>
		/// Set by TaskManager.Execute, and ClearAllScopeTasks selects tasks by it.
		/// </summary>
		internal string Scope { get; set; }
		
		public TaskStatus(ITask task)
		{
            this.weakTask = new WeakReference(task);
            State = TaskState.NotStarted;
            EndCallbacks = new List<EndCallbackDelegate>();
		}
        
        public ITask GetTask()
        {
            // The as cast gives null both when the task has been collected and when the target is
            // not an ITask.
            return weakTask.Target as ITask;
        }
        
        public void Cancel()
        {
            var task = GetTask();
            if (null != task)
            {
                task.Cancel();
            }
        }

        public void Skip()
        {
            var task = GetTask();
            if (null != task)
            {
                task.Skip();
            }
        }

        /// <summary>
        /// TaskManager calls this for the StartPaused option, and its update coroutine then waits
        /// each frame while the state is Paused.
        /// </summary>
        public void Pause()
        {
            var task = GetTask();
            if (null != task)
            {
                task.Pause();
            }
        }
        
        public void Resume()
        {
            var task = GetTask();
            if (null != task)
            {
                task.Resume();
            }
        }

        /// <summary>
        /// TaskManager invokes these once when the task ends, in the order they were added.
        /// </summary>
        public void AddEndCallback(EndCallbackDelegate callBack)
        {
            EndCallbacks.Add(callBack);
        }

        public void RemoveEndCallback(EndCallbackDelegate callBack)
        {
            EndCallbacks.Remove(callBack);
        }

        internal void CleanCallbacks()
        {
            if (EndCallbacks.Count > 0)
            {
                EndCallbacks.RemoveAt(EndCallbacks.Count - 1);
            }
        }

        internal void SetParameters(TaskParameterList parameters)
        {
            this.parameters = parameters;
        }
    }
}
