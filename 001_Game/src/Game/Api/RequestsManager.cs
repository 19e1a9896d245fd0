/*
 * Singleton component that runs request brokers as coroutines: queued brokers are sent one at a
 * time in arrival order, and the others start at once.
 */
using Garvotor.Utils;
using Game.Utils;
using System.Collections.Generic;
using System.Collections;

namespace Game.Api
{
    
    public class RequestsManager : MonoBehaviourSingleton<RequestsManager>, IRequestsManager
    {
        private Queue<IRequestBroker> queue = new Queue<IRequestBroker>();
        
        protected override void Initialize()
        {
            StartCoroutine(Run());
        }

        IEnumerator Run()
        {
            while (true)
            {
                while (queue.Count != 0)
                {
                    // Yielding on the started coroutine makes each queued request finish, retries
                    // included, before the next one is dequeued.
                    yield return StartCoroutine(queue.Dequeue().Send());
                }
                // When the queue is empty the loop waits one frame before checking again.
                yield return null;
            }
        }

	    public AsyncResult<T> SendRequest<T>(IRequestHandler<T> handler)
	    {
	        AsyncResult<T> result = new AsyncResult<T>();
            RequestBroker<T> broker = new RequestBroker<T>(handler, result);
            // The handler's Enqueue flag chooses between the serial queue and an immediate
            // coroutine.
            if (handler.Enqueue)
            {
                queue.Enqueue(broker);
            }
            else
            {
				StartCoroutine(broker.Send());
            }
	        return result;
	    }

	    public void AbortAll()
	    {
	        // Only brokers still waiting in the queue are aborted; the one being sent and any
	        // started directly are left alone.
	        while (queue.Count > 0)
	        {
                queue.Dequeue().Abort();
	        }
	    }
	}
}
