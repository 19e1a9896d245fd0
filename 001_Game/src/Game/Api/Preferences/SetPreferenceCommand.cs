/*
 * Stores a key/value preference locally through the player facade and PUTs the raw value string to
 * a path named by the key.
 */
using Game.Utils.Http;

namespace Game.Api.Preferences
{
    public class SetPreferenceCommand : CommandVoid{
        private string key;
        private string value;

        public SetPreferenceCommand(string key, string value)
        {
            this.key = key;
            this.value = value;
        }

        protected override void PreProcess()
        {
            playerFacade.SetPreference(key, value);
        }

        public override IHttpRequest CreateRequest()
        {
            string resource = GetUrl("users/{userId}/preferences/{0}", key);
            // The key is the last path segment, so each preference key has its own resource.
            return HttpRequestFactory.Put(resource, value);
        }
    }
}
