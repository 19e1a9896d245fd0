/*
 * Tells the server that the player has played free mode, using a PUT that carries an empty JSON
 * object and expects no response data.
 */
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.FreeMode
{
    public class RegisterFreeModeFirstAccessCommand : CommandVoid
    {
        public override IHttpRequest CreateRequest()
        {
            string resource = GetUrl("users/{userId}/state/played-free-mode");
            return HttpRequestFactory.Put(resource, new JSONClass());
        }
    }
}
