/*
 * Subtask that holds child subtasks, exposes the ones currently running, and keeps the definition
 * it was built from.
 */
using System.Collections.Generic;
using Garvotor.Tasks.Model.Definitions;

namespace Garvotor.Tasks
{
    public interface ISubTaskGroup : ISubTask
    {
        AbstractSubTaskDefinition Definition { get; set; }
        List<ISubTask> Running { get; }
        void AddSubTask(ISubTask subTask);
    }
}
