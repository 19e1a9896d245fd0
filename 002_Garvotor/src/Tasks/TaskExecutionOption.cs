/*
 * Start options for a task: none, or begin in the paused state.
 */
namespace Garvotor.Tasks
{
    public enum TaskExecutionOption
    {
        None,
        StartPaused
    }
}
