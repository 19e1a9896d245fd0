/*
 * Request handler for GetPlayerStateCommand that resets TimeHelper before passing each response to
 * the standard command handling.
 */
using Game.Utils;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.States
{
    public class GetPlayerStateHandler : CommandHandler<PlayerState>
    {
        public GetPlayerStateHandler(GetPlayerStateCommand command) : base(command, true)
        {
        }

        public override JSONNode HandleResponse(IHttpResponse response)
        {
            // Reset comes before the base handling, so time state left over from earlier responses
            // is cleared on every player-state response.
            TimeHelper.Reset();
            return base.HandleResponse(response);
        }
    }
}
