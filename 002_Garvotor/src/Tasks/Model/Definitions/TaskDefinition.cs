/*
 * Parsed description of a named task: its scope, parameter declarations, root subtask tree,
 * optional resource, and the optional name of another task it replaces.
 */
using System.Collections.Generic;

namespace Garvotor.Tasks.Model.Definitions
{
    public class TaskDefinition
    {
        public TaskDefinition(string name, TaskScope scope, int priority, TaskParameterListDefinition parameters,
            AbstractSubTaskDefinition root, string resource)
        {
            Name = name;
            Scope = scope;
            // Null parameters and a null root become an empty list and an empty consecutive group,
            // so Execute can always build a container.
            TaskParameterListDefinition = parameters ?? new TaskParameterListDefinition();
            Root = root ?? new SubTaskGroupDefinition(typeof(ConsecutiveSubTaskGroup), new List<AbstractSubTaskDefinition>());
            Resource = resource;
        }

        public string Name { get; private set; }
        public TaskScope Scope { get; private set; }
        public TaskParameterListDefinition TaskParameterListDefinition { get; private set; }
        public AbstractSubTaskDefinition Root { get; private set; }
        public string Resource { get; private set; }
        /// <summary>
        /// When set, TaskConfiguredManager also registers this definition under that name.
        /// </summary>
        public string OverriddenTask { get; set; }
    }
}
