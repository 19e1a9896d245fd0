/*
 * Requests the player state and waits for either callback. The returned state and any error are
 * ignored here.
 */
using System.Collections;
using Game.Facades;
using Game.Utils;
using Game.Api.States;

namespace Game.Loading
{
    public class GetPlayerStateLoadingTask : LoadingTask
    {
        public GetPlayerStateLoadingTask(float weight = DefaultWeight) : base(weight)
        {
        }

        protected override IEnumerator Update()
        {
            var done = false;

            GameInstances.commandsManager.GetPlayerState(
                delegate(PlayerState state) { done = true; },
                delegate { done = true; }
            );

            while (!done) yield return null;

            // Runs after success and failure alike, once the request has finished.
            PlayerFacade.Instance.CheckPlayerState();
        }
    }
}
