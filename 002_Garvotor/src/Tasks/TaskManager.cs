/*
 * Schedules tasks that claim named resources and steps each started task as an iterator every
 * frame. Execute indexes the task by tag, then either starts it when none of its resources is
 * locked or queues it under each resource. Starting locks the resources, calls Start with the four
 * end handlers, primes the iterator and adds it to the Update or LateUpdate list. When a task
 * ends, its resources are released, a queued task whose resources are all free may be started per
 * released resource, and the task's end callbacks run once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Utils;
using Garvotor.Xml.Utils.Collections;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Garvotor.Tasks
{
	/// <summary>
	/// Single-instance MonoBehaviour whose Update and LateUpdate drive the two iterator lists.
	/// </summary>
	public class TaskManager : MonoBehaviourSingleton<TaskManager> 
	{
		//
		// - Properties
		//
	
		public ITask RunningTask { get; private set; }
	
		/// <summary>
		/// Running tasks being executed by the manager.
		/// </summary>
		/// <value>The running.</value>
		public List<ITask> Running
		{
			get { return running; }
		}

		/// <summary>
		/// Dictionary of queued tasks, with its respective resources key.
		/// </summary>
		/// <value>The pending.</value>
		public MultiDictionary<string, ITask> Pending
		{
			get { return pending; }
		}
		
		//
		// - Public members
		//
		
		/// <summary>
		/// Run the specified task, inmediatly if it doesn't require any busy resource, or queued till its resource is released.
		/// </summary>
		/// <param name="task">Task to execute.</param>
		/// <param name="scope">Scope.</param>
		public TaskStatus Execute(ITask task, string scope = "")
		{
			// Defaults to no start option and stepping in Update.
			return Execute(task, TaskExecutionOption.None, TaskExecutionLoop.Update, scope);
		}

		/// <summary>
		/// Executes a task and register the callback to receive the end notification
		/// </summary>
		/// <param name="task">task to execute</param>
		/// <param name="endCallback">callback to register to receive task end notification</param>
		/// <param name="option">task start up option</param>
		/// <param name="loop">loop to execute the task</param>
		/// <param name="scope">task's scope</param>
		/// <returns></returns>
		public TaskStatus Execute(ITask task, EndCallbackDelegate endCallback, TaskExecutionOption option, TaskExecutionLoop loop, string scope = "") {
			// The callback is added only after Execute returns, so a task that ended inside
			// Execute has already run and cleared its callbacks before this one is registered.
			var status = Execute(task, option, loop, scope);
			status.AddEndCallback(endCallback);
			return status;
		}
		
		/// <summary>
		/// Executes a task and register the callback to receive the end notification
		/// </summary>
		/// <param name="task">task to execute</param>
		/// <param name="endCallback">callback to register to receive task end notification</param>
		/// <param name="scope">task's scope</param>
		/// <returns></returns>
		public TaskStatus Execute(ITask task, EndCallbackDelegate endCallback, string scope = "") {
			var status = Execute(task, scope);
			status.AddEndCallback(endCallback);
			return status;
		}
		
		/// <summary>
		/// Run the specified task, inmediatly if it doesn't require any busy resource, or queued till its resource is released.
		/// </summary>
		/// <param name="task">Task to execute.</param>
		/// <param name="scope">Scope.</param>

		public TaskStatus Execute(ITask task, TaskExecutionOption option, TaskExecutionLoop loop, string scope = "")
		{
			RegisterTask(task);
			if (HasResources(task))
			{
				StartTask(task, option, loop);
			}
			else
			{
				EnqueueTask(task);
			}
			// Scope is assigned after the task has been started or queued, not before.
			var status = task.GetStatus();
			status.Scope = scope;
			return status;
		}
		
		private void StartTask(ITask task, TaskExecutionOption option, TaskExecutionLoop loop)
		{
			LockResources(task);
			running.Add(task);
			task.Start(OnHandleTaskCompleted, OnHandleTaskCanceled, OnHandleTaskSkipped, OnHandleTaskError);
			ExecuteCoroutine(task, option, loop);
			
		}

		private void ExecuteCoroutine(ITask task, TaskExecutionOption option, TaskExecutionLoop loop)
		{
			// The first MoveNext runs here, synchronously: it applies StartPaused and, if not
			// paused, runs the first step of the task's own Update immediately.
			IEnumerator taskIterator = UpdateTask(task, option);
			bool hasNext = taskIterator.MoveNext();
			// A task whose iterator finishes on that first step is never added to either list.
			if (hasNext)
			{
				if (TaskExecutionLoop.Update == loop)
				{
					UpdatingTasks.Add(new Tuple<ITask, IEnumerator>(task, taskIterator));
				}
				else
				{
					PostUpdatingTasks.Add(new Tuple<ITask, IEnumerator>(task, taskIterator));
				}
			}
	    }
		
		/// <summary>
		/// Waits while paused and exits early on cancel or skip. It then advances the task's
		/// iterator only while the status is Running. In any other state except Completed it
		/// re-yields the last Current without advancing, so a task paused mid-run just idles.
		/// </summary>
		private IEnumerator UpdateTask(ITask task, TaskExecutionOption option)
		{
			TaskStatus status = task.GetStatus();

			if (option == TaskExecutionOption.StartPaused)
				status.Pause();

			while (status.Paused)
				yield return null;

			if (status.Cancelled || status.Skipped)
				yield break;
			
			var updateIter = task.Update();
			var hasNext = true;
			while (hasNext)
			{
				RunningTask = task;
				if (status.Running)
				{
					hasNext = updateIter.MoveNext();
				}
				else if (status.Completed)
					break;
				// Runs even after the inner MoveNext returned false, so the outer iterator reports
				// one extra step before it ends.
				yield return updateIter.Current;
			}
		}

		private void RemoveTask(ITask task)
		{
			UnregisterTask(task);
			// Resources are released only if the task was running, so removing a queued task never
			// frees locks it did not hold.
			if (running.Remove(task))
				UnlockResources(task);
		}
		
		private void RegisterTask(ITask task)
		{
			foreach (string tag in task.Tags)
			{
				tasksByTag.Add(tag, task);
			}
		}		
		private void UnregisterTask(ITask task)
		{
			foreach (string tag in task.Tags)
			{
				tasksByTag.Remove(tag, task);
			}
		}
		
		private void LockResources(ITask task)
		{
			foreach (string resource in task.Resources)
				lockedResources.Add(resource);
		}
		
		private void UnlockResources(ITask task)
		{
			foreach (string resource in task.Resources)
				lockedResources.Remove(resource);
			
			// All locks are dropped before any queued task is tried. For example, a task holding A
			// and B, with a queued task needing A and B: trying A while B was still locked would
			// leave the queued task waiting.
			foreach (string resource in task.Resources)
				UnlockResource(resource);
		}
		
		private bool HasResources(ITask task)
		{
			foreach (string resource in task.Resources)
			{
				if (lockedResources.Contains(resource))
					return false;
			}
			return true;
		}
		
		private void EnqueueTask(ITask task)
		{
			foreach (string resource in task.Resources)
				pending.Add(resource, task);
		}
		
		private void DequeueTask(ITask task)
		{
			foreach (string resource in task.Resources)
				pending.Remove(resource, task);
		}
		
		/// <summary>
		/// Starts at most one queued task: the first under this resource whose resources are all
		/// free. It always starts with no option in the Update loop, whatever the task was first
		/// given.
		/// </summary>
		private ITask UnlockResource(string resource)
		{
			ITask startTask = null;
			IList<ITask> lockedPending = pending.Get(resource);
			if (lockedPending != null)
			{
				foreach (ITask task in lockedPending)
				{
					if (HasResources(task))
					{
						startTask = task;
						break;
					}
				}
			}
			if (startTask != null)
			{
				DequeueTask(startTask);
				StartTask(startTask, TaskExecutionOption.None, TaskExecutionLoop.Update);					
			}
			return startTask;
		}
		
		private void OnHandleTaskCompleted(ITask task)
		{
			processEndTask(task);
		}
		private void OnHandleTaskCanceled(ITask task)
		{
			processEndTask(task);
		}
		
		private void OnHandleTaskSkipped(ITask task)
		{
			processEndTask(task);
		}
		
		private void OnHandleTaskError(ITask task)
		{
			processEndTask(task);
		}
		
		private void processEndTask(ITask task) 
		{
			RemoveTask(task);

			var status = task.GetStatus();
			if (null != status.EndCallbacks) {
				// Iterates a copy so a callback can add or remove callbacks without breaking the
				// loop.
				List<EndCallbackDelegate> callbacks = new List<EndCallbackDelegate>(status.EndCallbacks);
				foreach (var callback in callbacks) {
					callback(task);
				}
				status.CleanCallbacks();
			}
		}
		
		public void ClearAllTasks()
		{
			// Each pass removes the head of running. Unlocking can start queued tasks, which join
			// running and are cancelled in later passes.
			while (running.Count > 0)
			{
				ITask task = running[0];
				task.Cancel();
				RemoveTask(task);
			}
			foreach (ITask task in pending.Values)
				UnregisterTask(task);
			
			pending.Clear();

		}
		
		/// <summary>
		/// All tasks with the provided scope will be finished.
		/// </summary>
		/// <param name="scope">Scope.</param>
		public void ClearAllScopeTasks(string scope)
		{
			// Copied because RemoveTask changes running and may start queued tasks while looping.
			IList<ITask> tasks = running.ToList();
			foreach (ITask task in tasks)
			{
				if (task.GetStatus().Scope == scope)
				{
					task.Cancel();
					RemoveTask(task);
				}
			}
			
			IList<ITask> pendingTasks = pending.Values.ToList();
			foreach (ITask task in pendingTasks)
			{
				if (task.GetStatus().Scope == scope)
				{
					UnregisterTask(task);
					DequeueTask(task);
				}
			}
		}

		/// <summary>
		/// Tag index; filled by RegisterTask and emptied by UnregisterTask.
		/// </summary>
		private MultiDictionary<string, ITask> tasksByTag = new MultiDictionary<string, ITask>();
	    /// <summary>
	    /// Queued tasks, keyed by each resource they wait on.
	    /// </summary>
	    private MultiDictionary<string, ITask> pending = new MultiDictionary<string, ITask>();
        public List<ITask> running = new List<ITask>();
	    /// <summary>
	    /// A set, so a resource is either locked or not, with no count of holders.
	    /// </summary>
	    private HashSet<string> lockedResources = new HashSet<string>();

		//
		// - Life cycle
		//

	    private List<Tuple<ITask, IEnumerator>> UpdatingTasks = new List<Tuple<ITask, IEnumerator>>();
	    private List<Tuple<ITask, IEnumerator>> PostUpdatingTasks = new List<Tuple<ITask, IEnumerator>>();
	    /// <summary>
	    /// Steps every iterator once. Finished ones are collected and removed after the loop,
	    /// because removing by index inside it would skip entries. Count is re-read on each pass,
	    /// so tasks started during this pass are stepped in the same frame.
	    /// </summary>
	    private void UpdateTasks(List<Tuple<ITask, IEnumerator>> tasks)
	    {
		    HashSet<IEnumerator> toRemove = null;
		    for (int i = 0; i < tasks.Count; i++) {
			    Tuple<ITask, IEnumerator> currentTask = tasks[i];
			    IEnumerator enumerator = currentTask.Item2;
			    try {
				    if (!enumerator.MoveNext()) {
					    if (null == toRemove) {
						    toRemove = new HashSet<IEnumerator>();
					    }
					    toRemove.Add(currentTask.Item2);
				    }
			    } catch (Exception e) {
				    if (e is CheckStateException) {
				    	CheckStateException ex = e as CheckStateException;
				    	Debug.LogErrorFormat("Error updating check state task with id '{0}', \nCurrent State {1} \n Expected State {2}", (currentTask.Item1.Id == null ? "NULL" : currentTask.Item1.Id), ex.CurrentState, ex.ExpectedState);
				    }
				    else {
				    	Debug.LogErrorFormat("Error updating task with id '{0}', Exception: {1}. \nStackTrace: {2}", (currentTask.Item1.Id == null ? "NULL" : currentTask.Item1.Id), e.Message, e.StackTrace);
				    }
				    // Only a task still running is marked Failed and ended, so a task that already
				    // finished is not ended twice.
				    if (currentTask.Item1.GetStatus().Running) {
				    	currentTask.Item1.GetStatus().State = TaskState.Failed;
				    	OnHandleTaskError(currentTask.Item1);
				    }
			    }
		    }

		    if (null != toRemove) {
			    tasks.RemoveAll(x => toRemove.Contains(x.Item2));
		    } 
	    }
	    private void Update()
		{
			UpdateTasks(UpdatingTasks);
		}
		
		private void LateUpdate()
		{
			UpdateTasks(PostUpdatingTasks);
		}
		
		/// <summary>
		/// Handler with an event signature that clears every running and queued task.
		/// </summary>
		public void OnApplicationReloaded(object sender, EventArgs args)
		{
			ClearAllTasks();
		}

	}
}
