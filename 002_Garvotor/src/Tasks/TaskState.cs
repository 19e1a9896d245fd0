/*
 * Task lifecycle states; NotInitiated shares NotStarted's value, so both compare equal.
 */
namespace Garvotor.Tasks
{
    public enum TaskState
    {
        NotStarted,
        NotInitiated = NotStarted,
        Running,
        Paused,
        Cancelled,
        Skipped,
        Succeeded,
        Failed
    }
}
