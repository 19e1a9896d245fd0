/*
 * Defines a subtask parameter that aliases a task-level parameter; the created TaskParameterRef
 * reads and writes RefName in that execution's list instead of holding its own value.
 */
using Garvotor.Tasks.Parameter;

namespace Garvotor.Tasks.Model.Definitions
{
    public class SubTaskParameterRefDefinition : AbstractTaskParameterDefinition
    {
        public SubTaskParameterRefDefinition(string name, string refName) : base(name)
        {
            RefName = refName;
        }

        public string RefName { get; private set; }

        public override ITaskParameter CreateParameter(TaskParameterList taskParameters)
        {
            return new TaskParameterRef(Name, RefName, taskParameters);
        }
    }
}
