/*
 * Base class for adapters built on Unity's Social API. Login first reuses an already authenticated
 * local user, as long as the subclass can build credentials for it. Otherwise it hands over to the
 * subclass's Authenticate. Subclasses complete that asynchronous result through OnAuthenticate,
 * which turns success into credentials and failure into an error.
 */
using Game.Utils;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnitySocial = UnityEngine.Social;

namespace Game.Social.Adapters
{
    public abstract class UnitySocialAdapter : ISocialAdapter
    {
        public abstract SocialNetwork Network { get; }

        protected bool IsAuthenticated()
        {
            return UnitySocial.localUser.authenticated;
        }

        public AsyncResult<SocialCredentials> Login()
        {
            if (IsAuthenticated())
            {
                // If the user is signed in but GetCredentials returns null, login falls through to
                // a fresh authentication.
                var credentials = GetCredentials(SocialId());
                if (credentials != null)
                {
                    return new AsyncResult<SocialCredentials>(credentials);
                }
            }

            return Authenticate();
        }

        private static string SocialId()
        {
            // Reads the id of Unity's current local user, which is only meaningful once that user
            // is authenticated.
            return ((IUserProfile) UnitySocial.localUser).id;
        }

        protected void OnAuthenticate(bool success, string message, AsyncResult<SocialCredentials> result)
        {
            Debug.Log("OnAuthenticate");

            if (success)
            {
                var credentials = GetCredentials(SocialId());
                if (credentials != null)
                {
                    result.FillData(credentials);
                }
                else
                {
                    // A successful sign-in that yields no credentials is still reported as a
                    // failure, and the message names the network.
                    result.SetError("failure", string.Format("Could not get {0} credentials", Network));
                }
            }
            else
            {
                // The platform's own message is passed through as the error text.
                result.SetError("failure", message);
            }
        }

        protected abstract AsyncResult<SocialCredentials> Authenticate();

        protected abstract SocialCredentials GetCredentials(string socialId);

        public abstract void Logout();
    }
}
