/*
 * Signs the player in through Google Play Games and turns the result into social credentials that
 * carry an ID token. The constructor configures and activates the Play Games platform, so creating
 * this adapter has global side effects. Authentication runs asynchronously. The base class's
 * OnAuthenticate completes the pending result, calling back into GetCredentials on success.
 */
using Game.Utils;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using UnityEngine.SocialPlatforms;

namespace Game.Social.Adapters
{
    public class PlayGamesAdapter : UnitySocialAdapter
    {
        public PlayGamesAdapter()
        {
            // GetIdToken can only return a token later because an ID token is requested here.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .RequestIdToken()
                .Build();

            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
        }

        public override SocialNetwork Network
        {
            get { return SocialNetwork.PlayGames; }
        }

        protected override AsyncResult<SocialCredentials> Authenticate()
        {
            // On unsupported platforms the result fails immediately and Play Games is never
            // called.
            if (!PlatformUtils.Supported)
            {
                return new AsyncResult<SocialCredentials>("not.supported", "Play games not supported");
            }

            var result = new AsyncResult<SocialCredentials>();
            // The false argument asks for a non-silent sign-in. The returned result stays pending
            // until the callback fires.
            PlayGamesPlatform.Instance.Authenticate(
                (success, message) => OnAuthenticate(success, message, result), false);

            return result;
        }

        protected override SocialCredentials GetCredentials(string socialId)
        {
            // The token becomes the credential payload alongside the Unity local user's id.
            var playerAccessToken = PlayGamesPlatform.Instance.GetIdToken();

            var socialDetails = new SocialDetails(socialId)
                .WithPayload(playerAccessToken);

            return new SocialCredentials(SocialNetwork.PlayGames, socialDetails);
        }

        public override void Logout()
        {
            PlayGamesPlatform.Instance.SignOut();
        }
    }
}
