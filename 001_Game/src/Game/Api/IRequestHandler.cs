/*
 * Per-request strategy: builds the HTTP request, maps a success to T, and returns a FlowDirective
 * that decides how to continue after a server or connection error.
 */
using Game.Utils;
using Game.Utils.Http;

namespace Game.Api
{
    public interface IRequestHandler<T>
    {
        string Description { get; }
        bool Enqueue { get; }

        IHttpRequest CreateRequest();
        T HandleResponse(IHttpResponse response);
        AsyncResult<FlowDirective> HandleServerError(IHttpResponse response);
        AsyncResult<FlowDirective> HandleConnectionError(string error);
    }
}
