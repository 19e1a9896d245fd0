/*
 * Command that links a social network account to a user who has already signed up. Validate
 * rejects it with NotAllowed unless the player is signed up. Otherwise it posts the social
 * credentials as JSON, maps the reply's id and accessToken into Credentials, and PostProcess signs
 * the player up with them.
 */
using Game.Social;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Accounts
{
    public class LinkSocialCommand : Command<Credentials>
    {
        private readonly SocialCredentials _socialCredentials;

        public LinkSocialCommand(SocialCredentials socialCredentials)
        {
            _socialCredentials = socialCredentials;
        }

        public override bool WaitForResponse
        {
            get { return false; }
        }

        public override bool FailFast
        {
            get { return false; }
        }

        protected override Validation Validate()
        {
            // Linking requires an existing sign-up; without one the command is rejected before any
            // request is built.
            if (!playerFacade.IsSignedUp())
            {
                return new Validation(RejectCause.NotAllowed);
            }

            return Validation.Ok;
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/social/link");
            return HttpRequestFactory.Post(url, _socialCredentials.ToJson());
        }

        protected override Credentials MapResponse(JSONNode response)
        {
            return new Credentials(response["id"], response["accessToken"]);
        }

        protected override void PostProcess(Credentials credentials)
        {
            // Passes the returned id and token, with the network from the original social
            // credentials, to sign-up.
            playerFacade.SignUp(credentials.UserId, credentials.AccessToken, _socialCredentials.Network);
        }
    }
}
