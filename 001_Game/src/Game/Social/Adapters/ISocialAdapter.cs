/*
 * Social network adapter contract: asynchronous login returning credentials, and logout.
 */
using Game.Utils;

namespace Game.Social.Adapters
{
    public interface ISocialAdapter
    {
        AsyncResult<SocialCredentials> Login();
        void Logout();
    }
}
