/*
 * Extends TaskTriggersManager with the game's trigger service and a registry mapping ids to
 * animable components, which those components fill and empty themselves. Initialize installs a
 * GameTaskTriggersService and creates the registry, so registration and lookup need it to have run
 * first; only unregistration tolerates a missing registry. Triggers are rechecked when the
 * application resumes, provided the player data is initialized.
 */
using System.Collections.Generic;
using Garvotor.TaskTriggers;
using Garvotor.Utils;
using UnityEngine;

namespace Game.TaskTriggers
{
    public class GameTaskTriggersManager : TaskTriggersManager, IGameTaskTriggersManager
    {
        Dictionary<string, IAnimableComponent> animableComponents;

        public static GameTaskTriggersManager GetInstance()
        {
            return MonoBehaviourSingleton<TaskTriggersManager>.Instance as GameTaskTriggersManager;
        }

        public void RegisterAnimableComponent(string id, IAnimableComponent component)
        {
            // For a duplicate id the first component is kept. The warning passes the rejected
            // component's GameObject as context, so clicking the log entry selects it.
            if (animableComponents.ContainsKey(id))
            {
                Debug.LogWarning("Animable Component ID " + id + " already exists. Click to check duplicated",
                    component.GetGameObject());
                return;
            }
            animableComponents.Add(id, component);
        }

        public void UnregisterAnimableComponent(string id)
        {
            if (animableComponents == null)
            {
                return;
            }
            if (!animableComponents.ContainsKey(id))
            {
                Debug.LogWarningFormat("Animable Component ID {0} missing", id);
                return;
            }
            animableComponents.Remove(id);
        }

        public IAnimableComponent GetAnimableComponent(string id)
        {
            if (!animableComponents.ContainsKey(id))
            {
                Debug.LogWarningFormat("Animable Component ID {0} missing", id);
                // Returns null and logs a warning for an unknown id, so callers need to check the
                // result.
                return null;
            }
            return animableComponents[id];
        }

        protected override void Initialize()
        {
            base.Initialize(new GameTaskTriggersService());
            animableComponents = new Dictionary<string, IAnimableComponent>();
        }
        
        public override bool SkipTaskTriggers()
        {
            return false;
        }

        void OnApplicationPause(bool paused)
        {
            // Unity calls this with false when the application resumes, and that is when triggers
            // are rechecked.
            if (!paused && PlayerData.Player.Instance.IsInitialized)
            {
                taskTriggersService.CheckTriggers();
            }
        }

        void IGameTaskTriggersManager.CheckTriggers()
        {
            CheckTriggers();
        }
    }
}
