/*
 * Base for a container that runs a list of subtasks as one unit and forwards lifecycle calls to
 * each of them. Setting Owner passes it to every subtask, and AddSubTask gives a later addition
 * the same owner, so the owner and the list can be filled in either order. CanExecute lets a
 * boolean parameter of the owner switch the group on or off, optionally negated, before subclasses
 * run anything in Update.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks.Model.Definitions;

namespace Garvotor.Tasks
{
    public abstract class AbstractSubTaskGroup : ISubTaskGroup
    {
        /// <summary>
        /// Subtasks still in progress; subclasses remove entries as they finish.
        /// </summary>
        protected List<ISubTask> running = new List<ISubTask>();
        protected TaskContainer owner;
        protected List<ISubTask> tasks;

        public AbstractSubTaskGroup(AbstractSubTaskDefinition definition, List<ISubTask> tasks)
        {
            Definition = definition;
            this.tasks = tasks;
        }

        public AbstractSubTaskGroup() : this(null, new List<ISubTask>())
        {
        }

        public TaskContainer Owner
        {
            get => owner;

            set
            {
                owner = value;

                // Skipped for a null or empty list; subtasks added later get the owner through
                // AddSubTask.
                if (tasks != null && tasks.Count > 0) DistributeOwner();
            }
        }

        public AbstractSubTaskDefinition Definition { get; set; }

        public List<ISubTask> Running => running;

        public void AddSubTask(ISubTask subTask)
        {
            tasks.Add(subTask);
            if (owner != null) AssignOwner(subTask);
        }

        protected bool CanExecute()
        {
            // Definition must be a SubTaskGroupDefinition; any other type throws
            // InvalidCastException here.
            var defintion = (SubTaskGroupDefinition) Definition;

            if (!string.IsNullOrEmpty(defintion.ConditionalParamName))
            {
                // The flag is read from the owner's parameters, so Owner must be set before Update
                // runs.
                var condition = Owner.Parameters.GetParameterValue<bool>(defintion.ConditionalParamName);

                // With ConditionalNegated set, the group runs when the flag is false instead.
                if (defintion.ConditionalNegated)
                    return !condition;

                return condition;
            }

            // With no condition name, the group always runs.
            return true;
        }

        public bool AtOnce()
        {
            return false;
        }

        public virtual void Pause()
        {
            foreach (var subTask in tasks) subTask.Pause();
        }

        public virtual void Resume()
        {
            foreach (var subTask in tasks) subTask.Resume();
        }

        public virtual void Cancel()
        {
            foreach (var subTask in tasks) subTask.Cancel();
        }

        public virtual void Skip()
        {
            foreach (var subTask in tasks) subTask.Skip();
        }

        private void DistributeOwner()
        {
            foreach (var subTask in tasks) AssignOwner(subTask);
        }

        private void AssignOwner(ISubTask subtask)
        {
            subtask.Owner = owner;
        }

        public abstract IEnumerator Update();
    }
}
