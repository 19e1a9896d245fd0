/*
 * Describes a group of subtasks. Creating it first creates every child in order, then passes this
 * definition and the child list to the group type's constructor.
 */
using System;
using System.Collections.Generic;
using Garvotor.Tasks.Parameter;

namespace Garvotor.Tasks.Model.Definitions
{
    public class SubTaskGroupDefinition : AbstractSubTaskDefinition
    {
        private readonly List<AbstractSubTaskDefinition> subTasks;

        public SubTaskGroupDefinition(Type groupType, List<AbstractSubTaskDefinition> subTasks) : base(groupType)
        {
            this.subTasks = subTasks;
        }

        /// <summary>
        /// The conditional settings are only stored here, for group types to read through
        /// Definition.
        /// </summary>
        public string ConditionalParamName { get; set; }
        public bool ConditionalNegated { get; set; }

        public override ISubTask CreateSubTask(TaskParameterList taskParameters)
        {
            if (Type == null) throw new TypeLoadException("Unknown subtask group type");

            var tasks = new List<ISubTask>();
            foreach (var subTask in subTasks)
                tasks.Add(subTask.CreateSubTask(taskParameters));

            // Requires a public constructor of the group type that takes a definition and a task
            // list, as ConsecutiveSubTaskGroup has.
            return (ISubTask) Activator.CreateInstance(Type, this, tasks);
        }
    }
}
