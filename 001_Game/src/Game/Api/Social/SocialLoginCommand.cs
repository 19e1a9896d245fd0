/*
 * Sends the player's social network credentials to the server's social login endpoint, and
 * afterwards records that network on the local player. The request is fire-and-forget: the command
 * neither waits for the response nor fails fast. The body always carries the network id and the
 * social id, and it adds the payload only when one is present.
 */
using Garvotor.Utils;
using Game.Facades;
using Game.Social;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Social
{
    public class SocialLoginCommand : CommandVoid
    {
        private readonly SocialCredentials _socialCredentials;

        public SocialLoginCommand(SocialCredentials socialCredentials)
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

        public override IHttpRequest CreateRequest()
        {
            JSONClass body = new JSONClass();
            // The network is sent by its Id, and the whole Network object is what PostProcess
            // later adds to the player.
            body.Add("network", _socialCredentials.Network.Id);
            body.Add("socialId", _socialCredentials.SocialId);
            // Payload is nullable, so an absent payload leaves the "payload" key out of the body
            // instead of sending an empty value.
            if (_socialCredentials.Payload.HasValue)
            {
                body.Add("payload", _socialCredentials.Payload.Value);
            }

            return HttpRequestFactory.Post(GetUrl("users/{userId}/social/login"), body);
        }

        protected override void PostProcess(Void data)
        {
            // The player is updated through the facade singleton, so any code that reads the same
            // player object sees the added network.
            PlayerFacade playerFacade = AbstractFacade<PlayerFacade>.Instance;
            playerFacade.GetPlayer().AddSocialNetwork(_socialCredentials.Network);
        }
    }
}
