/*
 * Sends requests through their handlers, returning one async result per request, and can abort all
 * of them.
 */
using Game.Utils;

namespace Game.Api
{
    public interface IRequestsManager
    {
        AsyncResult<T> SendRequest<T>(IRequestHandler<T> handler);
        void AbortAll();
    }
}
