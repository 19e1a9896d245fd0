/*
 * Registers the player as a guest. Validate rejects a player who is already signed up. The request
 * posts an empty JSON object to signup/guest, and the response's id and accessToken become
 * Credentials. PostProcess stores them through playerFacade.SignUp with a null network.
 */
using Game.GameData;
using Game.Social;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Accounts
{
    public class SignUpGuestCommand : Command<Credentials>
    {
        public override bool WaitForResponse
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
            var url = GetUrl("signup/guest");
            return HttpRequestFactory.Post(url, new JSONClass());
        }

        protected override Credentials MapResponse(JSONNode response)
        {
            return new Credentials(response["id"], response["accessToken"]);
        }
        
        protected override void PostProcess(Credentials credentials)
        {
            playerFacade.SignUp(credentials.UserId, credentials.AccessToken, null);
        }
    }

}
