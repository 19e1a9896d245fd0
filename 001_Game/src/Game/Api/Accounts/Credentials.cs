/*
 * Immutable pair of user id and access token, returned by the social link command and passed on to
 * sign-up.
 */
namespace Game.Api.Accounts
{
    public class Credentials
    {
        public Credentials(string userId, string accessToken)
        {
            UserId = userId;
            AccessToken = accessToken;
        }

        public string UserId { get; private set; }
        public string AccessToken { get; private set; }
    }
}
