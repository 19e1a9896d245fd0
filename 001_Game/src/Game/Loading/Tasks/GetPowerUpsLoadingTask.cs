using System.Collections;
using Game.Facades;
using Game.Utils;
using UnityEngine;
using Game.PowerUp.Domain;
using Game.PowerUp.Action;

namespace Game.Loading.Tasks
{
    /// <summary>
    /// Fetches power-ups through GetPowerUps when the feature is enabled and stores them in
    /// GameInstances wrapped in PowerUps. An error is logged and leaves the stored value unchanged.
    /// A disabled feature ends the task at once without touching GameInstances.PowerUps. Update
    /// otherwise waits a frame at a time for a callback.
    /// </summary>
    public class GetPowerUpsLoadingTask : LoadingTask
    {
        public GetPowerUpsLoadingTask() : base(DefaultWeight)
        {
        }

        protected override IEnumerator Update()
        {
            if (!FeatureService.Instance.IsPowerUpsEnabled())
            {
                yield break;
            }

            var done = false;
            new GetPowerUps(Utils.GameInstances.commandsManager).Do(
                powerUps =>
                {
                    Utils.GameInstances.PowerUps = new PowerUps(powerUps);
                    done = true;
                },
                (code, message) =>
                {
                    Debug.LogErrorFormat("Loading power ups failed with error: {0} - {1}",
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
