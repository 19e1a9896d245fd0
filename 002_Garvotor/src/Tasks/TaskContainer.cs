/*
 * Wraps a single subtask as a full task, holding the subtask, its definition and its parameter
 * list, and forwards lifecycle calls to the subtask. Update replays each value the subtask's
 * enumerator yields. Afterwards it marks the task successful if it is still running.
 */
using System;
using System.Collections.Generic;
using Garvotor.Tasks.Model.Definitions;
using Garvotor.Tasks.Model;
using Garvotor.Tasks.Parameter;
using System.Collections;

namespace Garvotor.Tasks
{
	public class TaskContainer : AbstractTask, IResetable
	{
		private ISubTask task;
		private TaskParameterList parameters;
		private TaskDefinition definition;
        public Action CancelHook = null;

		public TaskContainer(TaskDefinition definition, ISubTask task, TaskParameterList parameters, TaskResourceResolver taskResourceResolver)   
		{
			this.definition = definition;
			this.task = task;
			this.parameters = parameters;

			// The subtask gets this container as Owner. When a resolver is supplied, the resources
			// it returns are registered through Require.
			task.Owner = this;

            if (taskResourceResolver != null) {
                Require (taskResourceResolver.Resolve());
            }
        }
			
		public ISubTask CurrentTask {
			get {
				return task;
			}
		}

		public override IEnumerator Update()
		{
			IEnumerator routine = task.Update();
			while (routine.MoveNext())
			{
				yield return routine.Current;
			}

			// Success is reported only if nothing stopped the task while the subtask ran.
			if (status.Running)
			{
				Success();
			}
		}

		/// <summary>
		/// The subtask is cancelled and CancelHook runs before the base cancel. Pause and Resume
		/// instead update the base state first.
		/// </summary>
		public override void Cancel()
		{
			task.Cancel ();

            if (CancelHook != null) {
                CancelHook();
            }

			base.Cancel();
		}

		public override void Skip()
		{
			task.Skip();
			base.Skip();
		}

		public override void Pause()
		{
			base.Pause();
			task.Pause();
		}

		public override void Resume()
		{
			base.Resume();
			task.Resume();
		}

		/// <summary>
		/// Rebuilds the status and resets the parameter values so the container can run again.
		/// </summary>
		public void Reset()
		{
			SetupStatus();
			parameters.Reset();
		}

		public string Name
		{
			get { return definition.Name; }
		}

		public TaskScope Scope
		{
			get { return definition.Scope; }
		}

		internal TaskParameterList Parameters
		{
			get { return parameters; }
			set { parameters = value; }
		}

		internal TaskParameterListDefinition ParameterDefinitions
		{
			get { return definition.TaskParameterListDefinition; }
		}

		public override string ToString()
		{
			return string.Format("TaskContainer ---> Name [{0}], Parameters: [{1}]", definition.Name, parameters);
		}
	}
}
