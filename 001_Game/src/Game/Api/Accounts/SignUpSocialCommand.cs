/*
 * Signs the player up through a social network, following the same validate, request, map and
 * store steps as the guest signup. The body is built from SocialCredentials, and PostProcess
 * passes the credentials' Network to playerFacade.SignUp along with the returned id and
 * accessToken. The SocialCredentailsJSONEx extensions build that body: the network id at the top
 * level and a nested data object holding socialId and, only when present, payload.
 */
using Functional.Maybe;
using Game.GameData;
using Game.Social;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Accounts
{
    public class SignUpSocialCommand : Command<Credentials>
    {
        private readonly SocialCredentials _socialCredentials;

        public SignUpSocialCommand(SocialCredentials socialCredentials)
        {
            _socialCredentials = socialCredentials;
        }

        public override bool WaitForResponse
        {
            get { return false; }
        }

        /// <summary>
        /// Unlike the guest signup, this command also overrides FailFast to false.
        /// </summary>
        public override bool FailFast
        {
            get { return false; }
        }

        protected override Validation Validate()
        {
            if (playerFacade.IsSignedUp())
            {
                return new Validation(RejectCause.NotAllowed);
            }

            return Validation.Ok;
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("v2_signup/social");
            return HttpRequestFactory.Post(url, _socialCredentials.ToJson());
        }

        protected override Credentials MapResponse(JSONNode response)
        {
            return new Credentials(response["id"], response["accessToken"]);
        }
        
        protected override void PostProcess(Credentials credentials)
        {
            playerFacade.SignUp(credentials.UserId, credentials.AccessToken, _socialCredentials.Network);
        }
    }

    public static class SocialCredentailsJSONEx
    {
        public static JSONClass ToJson(this SocialCredentials socialCredentials)
        {
            var jsonBody = new JSONClass();

            jsonBody.Add("network", socialCredentials.Network.Id);
            jsonBody.Add("data", SocialData(socialCredentials));

            return jsonBody;
        }

        private static JSONClass SocialData(SocialCredentials socialCredentials)
        {
            var dataJsonBody = new JSONClass();

            dataJsonBody.Add("socialId", socialCredentials.SocialId);

            // A Maybe without a value adds no key at all, so the data object is then just
            // {"socialId": ...}, with no payload entry rather than an empty or null one.
            dataJsonBody.AddPayload("payload", socialCredentials.Payload);
            return dataJsonBody;
        }

        private static void AddPayload(this JSONClass body, string key, Maybe<string> payload)
        {
            if (!payload.HasValue)
            {
                return;
            }

            body.Add(key, payload.Value);
        }
    }
}
