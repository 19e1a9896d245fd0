/*
 * Forwards login and logout to the single social adapter given at construction.
 */
using Game.Social.Adapters;
using Game.Utils;

namespace Game.Social
{
    public class SocialService
    {
        private ISocialAdapter adapter;

        public SocialService(ISocialAdapter socialAdapter)
        {
            adapter = socialAdapter;
        }

        public AsyncResult<SocialCredentials> Login()
        {
            // Returns the adapter's asynchronous result unchanged.
            return adapter.Login();
        }

        public void Logout()
        {
            adapter.Logout();
        }
    }
}
