/*
 * Requests the gameplay settings and initializes the gameplay mechanics service with them. A
 * failure is only logged, so loading continues without initialization. Update waits one frame at a
 * time until either callback sets the local flag.
 */
using System.Collections;
using UnityEngine;

namespace Game.Loading.Tasks
{
    public class GetGameplaySettingsLoadingTask : LoadingTask
    {
        public GetGameplaySettingsLoadingTask() : base(DefaultWeight)
        {
        }

        protected override IEnumerator Update()
        {
            var done = false;
            Utils.GameInstances.commandsManager.GetGameplaySettings(
                settings =>
                {
                    Utils.GameInstances.GameplayMechanicsService.Initialize(settings);
                    done = true;
                },
                (code, message) =>
                {
                    Debug.LogErrorFormat("Loading gameplay settings failed with error: {0} - {1}",
                        code, message);
                    done = true;
                });
            while (!done)
            {
                yield return null;
            }
        }
    }
}
