/*
 * Fetches pending social challenges, adds all of them to the player's challenge list and logs how
 * many arrived. An error is only logged and leaves the list as it was. Either callback sets done,
 * which the loop polls once per frame.
 */
using System.Collections;
using Game.PlayerData;
using Game.Utils;
using UnityEngine;

namespace Game.Loading.Tasks
{
    public class GetSocialChallengesLoadingTask : LoadingTask
    {
        public GetSocialChallengesLoadingTask(float weight = DefaultWeight) : base(weight)
        {
        }

        protected override IEnumerator Update()
        {
            var done = false;
            GameInstances.commandsManager.GetSocialChallenge(
                challenges =>
                {
                    Player.Instance.PlayerUserChallenges.AddAllChallenges(challenges);
                    Debug.Log(challenges.Count + " Pending challenges loaded");
                    done = true;
                },
                (code, message) =>
                {
                    Debug.LogErrorFormat("Load user social challenges failed with error: {0} - {1}",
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
