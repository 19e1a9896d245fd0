/*
 * Ordered list of a task's declared parameters; the order matters because caller members Item1,
 * Item2 and so on map to them by position.
 */
using System.Collections.Generic;

namespace Garvotor.Tasks.Model.Definitions
{
    public class TaskParameterListDefinition
    {
        public TaskParameterListDefinition()
        {
            Parameters = new List<TaskParameterDefinition>();
        }

        public List<TaskParameterDefinition> Parameters { get; private set; }

        public void AddParameter(TaskParameterDefinition parameter)
        {
            Parameters.Add(parameter);
        }
    }
}
