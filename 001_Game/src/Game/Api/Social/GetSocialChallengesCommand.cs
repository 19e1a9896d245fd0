/*
 * Loads the player's social challenges and wraps each entry of the socialChallenges array in a
 * SocialChallenge, keeping the order of the array.
 */
using System.Collections.Generic;
using Garvotor.Game.UserChallenges;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Social
{
    public class GetSocialChallengesCommand : Command<List<SocialChallenge>>
    {
        public override IHttpRequest CreateRequest()
        {
            return HttpRequestFactory.Get(GetUrl("users/{userId}/social/challenges"));
        }

        protected override List<SocialChallenge> MapResponse(JSONNode response)
        {
            var challengesList = new List<SocialChallenge>();
            var challenges = response["socialChallenges"].AsArray;

            foreach (JSONNode challenge in challenges)
            {
                challengesList.Add(createSocialChallenge(challenge));
            }

            return challengesList;
        }
        /// <summary>
        /// Each challenge object reads its own fields from the JSON node it is given.
        /// </summary>
        private static SocialChallenge createSocialChallenge(JSONNode challenge)
        {
            return new SocialChallenge(challenge);     
        }
    }
}
