/*
 * Marks a social challenge as complete with a PUT that has no body, and returns an empty effect
 * list whatever the server answers.
 */
using System.Collections.Generic;
using Game.Api.Effects;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Social
{
    public class CompleteSocialChallengesCommand : Command<List<IEffect>>
    {
        private readonly string _challengeId;

        public CompleteSocialChallengesCommand(string challengeId)
        {
            _challengeId = challengeId;
        }

        public override IHttpRequest CreateRequest()
        {
            // The null is cast to string to select the string-body overload of Put.
            return HttpRequestFactory.Put(GetUrl("users/{userId}/social/challenges/{0}", _challengeId), (string)null);
        }

        protected override List<IEffect> MapResponse(JSONNode response)
        {
            return new List<IEffect>();
        }
    }
}
