/*
 * Exposes social login and logout through the facade, forwarding both to a SocialService created
 * once in the constructor with the adapter from SocialAdapter.
 */
using Game.Facades;
using Game.Social.Adapters;
using Game.Utils;

namespace Game.Social
{
    public class SocialFacade : AbstractFacade<SocialFacade>
    {
        private SocialService networkService;

        public SocialFacade()
        {
            networkService = new SocialService(SocialAdapter());
        }

        public AsyncResult<SocialCredentials> Login()
        {
            return networkService.Login();
        }

        public void Logout()
        {
            networkService.Logout();
        }

        /// <summary>
        /// Each call creates, and so activates, a new Play Games adapter.
        /// </summary>
        public ISocialAdapter SocialAdapter()
        {
            return new PlayGamesAdapter();
        }
    }
}
