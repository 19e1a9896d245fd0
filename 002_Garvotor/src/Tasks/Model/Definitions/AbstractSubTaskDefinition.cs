/*
 * Base for parsed subtask descriptions that hold a runtime Type and build a fresh ISubTask bound
 * to a task's parameter list.
 */
using System;
using Garvotor.Tasks.Parameter;

namespace Garvotor.Tasks.Model.Definitions
{
    public abstract class AbstractSubTaskDefinition
    {
        protected AbstractSubTaskDefinition(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }

        public abstract ISubTask CreateSubTask(TaskParameterList taskParameters);
    }
}
