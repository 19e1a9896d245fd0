/*
 * Selects whether tasks run in Unity's Update or LateUpdate loop.
 */
namespace Garvotor.Tasks
{
    public enum TaskExecutionLoop
    {
        Update,
        LateUpdate
    }
}
