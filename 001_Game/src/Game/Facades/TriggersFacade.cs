using Garvotor.TaskTriggers;
using G;
using Game.Constants;
using Game.Data;
using Game.Data.Player;
using Game.Facades;
using Game.GUI;
using Game.GUI.HUD;
using Game.Todos.TodoSystem;
using HyperCubeMobile.CommandsDefinitions;

namespace Game.Facades
{
    public class TriggersFacade : AbstractFacade<TriggersFacade>
    {
        public void CheckTriggers()
        {
            TaskTriggersService.Instance.CheckTriggers();
        }

        public int GetCompletedCount(string triggerName)
        {
            return TaskTriggersService.Instance.GetTaskTriggersTimesCompleted(triggerName);
        }
    }
}
