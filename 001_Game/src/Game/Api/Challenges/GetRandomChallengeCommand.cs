/*
 * Fetches the player's next random challenge with a GET to users/{userId}/challenge, the same path
 * CompleteChallengeCommand PUTs to. It builds a RandomChallengeDefinition from the response with
 * false as its second argument, and PostProcess hands it to playerFacade.SetNextRandomChallenge.
 */
using Game.GameData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Challenges
{
    public class GetRandomChallengeCommand : Command<ChallengeDefinition>
    {
        public GetRandomChallengeCommand()
        {
        }

        public override bool WaitForResponse
        {
            get { return false; }
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/challenge");
            return HttpRequestFactory.Get(url);
        }

        protected override ChallengeDefinition MapResponse(JSONNode response)
        {
            return new RandomChallengeDefinition(response, false);
        }
        
        protected override void PostProcess(ChallengeDefinition challengeDefinition)
        {
            playerFacade.SetNextRandomChallenge(challengeDefinition);
        }
    }
}
