/*
 * Declares a task parameter with a default value and a required flag, and each execution gets a
 * new TaskParameter starting from that value.
 */
using Garvotor.Tasks.Parameter;

namespace Garvotor.Tasks.Model.Definitions
{
    public class TaskParameterDefinition : AbstractTaskParameterDefinition
    {
        public TaskParameterDefinition(string name, object value) : this(name, value, false)
        {
        }

        /// <summary>
        /// TaskConfiguredManager.Execute checks Required and fails the run if the value is still
        /// null after caller data is applied.
        /// </summary>
        public TaskParameterDefinition(string name, object value, bool required) : base(name)
        {
            Value = value;
            Required = required;
        }

        public object Value { get; private set; }
        public bool Required { get; private set; }

        public override ITaskParameter CreateParameter(TaskParameterList taskParameters)
        {
            return new TaskParameter(Name, Value);
        }
    }
}
