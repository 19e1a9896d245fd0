/*
 * Request handler for cheat commands. It passes true to the CommandHandler base and answers both
 * server errors and connection errors with RequestHandlerHelper.Abort.
 */
using Game.Utils;
using Game.Utils.Http;

namespace Game.Api.Cheats
{
    public class CheatCommandHandler<T> : CommandHandler<T>
    {
        public CheatCommandHandler(Command<T> command) : base(command, true)
        {
        }
        
        public override AsyncResult<FlowDirective> HandleServerError(IHttpResponse response)
        {
            return RequestHandlerHelper.Abort();
        }

        public override AsyncResult<FlowDirective> HandleConnectionError(string error)
        {
            return RequestHandlerHelper.Abort();
        }
    }
}
