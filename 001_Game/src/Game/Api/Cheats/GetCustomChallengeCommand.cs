/*
 * Fetches a challenge definition by model id from the cheats endpoint and wraps the reply in a
 * RandomChallengeDefinition. Requests go through CheatCommandHandler instead of the default
 * CommandHandler. Validate rejects the command when the Prod profile check is true, before any
 * request is made.
 */
using Game.GameData;
using Game.Settings;
using Game.Utils;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Cheats
{
    public class GetCustomChallengeCommand : Command<ChallengeDefinition>
    {
        private string _modelId;
        private bool _isRebuild;

        public GetCustomChallengeCommand(string modelId, bool isRebuild)
        {
            _modelId = modelId;
            _isRebuild = isRebuild;
        }

        public override bool WaitForResponse { get { return false; } }

        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/cheats/challenge/{0}", _modelId);
            return HttpRequestFactory.Get(url);
        }

        protected override ChallengeDefinition MapResponse(JSONNode response)
        {
            // The rebuild flag given at construction is only handed to the definition here; the
            // request itself does not carry it.
            return new RandomChallengeDefinition(response, _isRebuild);
        }

        protected override IRequestHandler<JSONNode> GetRequestHandler()
        {
            return new CheatCommandHandler<ChallengeDefinition>(this);
        }

        protected override Validation Validate()
        {
            if (EnvironmentUtils.CheckProfiles(Profile.Prod.ToString()))
            {
                return new Validation(RejectCause.NotAllowed);
            }

            return Validation.Ok;
        }
    }
}
