/*
 * Base for named parameter descriptions that create an ITaskParameter for each task execution from
 * that execution's parameter list.
 */
using Garvotor.Tasks.Parameter;

namespace Garvotor.Tasks.Model.Definitions
{
    public abstract class AbstractTaskParameterDefinition
    {
        protected AbstractTaskParameterDefinition(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public abstract ITaskParameter CreateParameter(TaskParameterList taskParameters);
    }
}
