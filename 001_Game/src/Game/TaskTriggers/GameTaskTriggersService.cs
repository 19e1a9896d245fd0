/*
 * Gives the task-trigger service integer storage in player preferences. Reads come from
 * PlayerFacade, and writes are sent as string preferences through the commands manager.
 */
using Garvotor.TaskTriggers;
using Game.Facades;
using Game.Utils;

namespace Game.TaskTriggers
{
    public class GameTaskTriggersService : TaskTriggersService
    {
        public GameTaskTriggersService()
        {
            // The most recently constructed instance becomes the shared static one.
            TaskTriggersService.instance = this;
        }

        protected override int GetInt(string key, int defaultValue)
        {
            if (PlayerFacade.Instance.GetPreferences() == null)
            {
                // Returns 0 rather than defaultValue when preferences are not loaded.
                return 0;
            }

            int? number = PlayerFacade.Instance.GetPreferences().GetInt(key);
            return number != null ? number.Value : defaultValue;
        }

        protected override void SetInt(string key, int value)
        {
            GameInstances.commandsManager.SetPreference(key, value.ToString(), null, null);
        }
    }
}
