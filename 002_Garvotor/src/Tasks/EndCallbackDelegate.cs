/*
 * Callback signature receiving the task that has ended.
 */
namespace Garvotor.Tasks
{
    public delegate void EndCallbackDelegate(ITask task);
}
