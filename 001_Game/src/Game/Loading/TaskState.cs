/*
 * Names the three states a loading task can be in.
 */
namespace Game.Loading
{
    public enum TaskState
    {
        Waiting,
        Running,
        Completed
    }
}
