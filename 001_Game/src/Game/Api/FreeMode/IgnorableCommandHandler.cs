/*
 * Command handler whose server-error and connection-error handlers both return an Abort directive
 * that is already complete, so a failed request ends at once with no retry and no prompt.
 */
using Game.Utils;
using Game.Utils.Http;

namespace Game.Api.FreeMode
{
    public class IgnorableCommandHandler<T> : CommandHandler<T>
    {
        public IgnorableCommandHandler(Command<T> command) : base(command, true)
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
