/*
 * Describes a leaf subtask: its type, its parameter definitions, and the name used in error text.
 * CreateSubTask builds fresh parameters and instantiates the type by reflection.
 */
using System;
using System.Collections.Generic;
using Garvotor.Tasks.Parameter;

namespace Garvotor.Tasks.Model.Definitions
{
    public class SubTaskDefinition : AbstractSubTaskDefinition
    {
        private readonly List<AbstractTaskParameterDefinition> parameters;

        public SubTaskDefinition(Type subTaskType, List<AbstractTaskParameterDefinition> parameters) : base(subTaskType)
        {
            this.parameters = parameters;
        }

        public string SubTaskName { get; set; }

        public override ISubTask CreateSubTask(TaskParameterList taskParameters)
        {
            // A null Type fails only when a subtask is being created, and the error names
            // SubTaskName.
            if (Type == null) throw new TypeLoadException(string.Format("Subtask type '{0}' not found", SubTaskName));

            var subTaskParameters = new Dictionary<string, ITaskParameter>();
            // When two parameter definitions share a Name, the later one replaces the earlier one.
            foreach (var parameter in parameters)
                subTaskParameters[parameter.Name] = parameter.CreateParameter(taskParameters);

            // The type needs a public constructor taking Dictionary<string, ITaskParameter>.
            return (ISubTask) Activator.CreateInstance(Type, subTaskParameters);
        }
    }
}
