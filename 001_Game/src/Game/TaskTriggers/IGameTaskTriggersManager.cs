namespace Game.TaskTriggers
{
    /// <summary>
    /// Declares a single call that checks the task triggers.
    /// </summary>
    public interface IGameTaskTriggersManager
    {
        void CheckTriggers();
    }
}
