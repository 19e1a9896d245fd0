/*
 * Sends a request as an enumerator that runs step by step, and can abort it.
 */
using System.Collections;

namespace Game.Api
{
    public interface IRequestBroker
    {
        IEnumerator Send();
        void Abort();
    }
}
