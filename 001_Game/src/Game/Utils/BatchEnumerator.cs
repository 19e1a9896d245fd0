/*
 * Wraps a coroutine and runs several of its steps per MoveNext. It returns when an inner step
 * yields a non-null value, when the step limit is reached, or when the time budget in seconds is
 * spent.
 */
using System.Collections;
using UnityEngine;

namespace Game
{
    public class BatchEnumerator : IEnumerator
    {
        private readonly IEnumerator inner;
        private readonly float maxBatchTime;
        private readonly int maxBatchSteps;

        public BatchEnumerator(IEnumerator inner, float maxBatchTime, int maxBatchSteps)
        {
            this.inner = inner;
            this.maxBatchTime = maxBatchTime;
            this.maxBatchSteps = maxBatchSteps;
        }

        public object Current { get; private set; }

        public bool MoveNext()
        {
            var start = System.Diagnostics.Stopwatch.StartNew();
            var steps = 0;
            while (inner.MoveNext())
            {
                steps++;
                Current = inner.Current;
                // Example: a limit of 10 steps, with 25 steps that all yield null, runs 10 steps,
                // then 10, then the last 5 before it finishes.
                if (Current != null || steps >= maxBatchSteps || start.Elapsed.TotalSeconds >= maxBatchTime)
                {
                    return true;
                }
            }
            Current = null;
            return false;
        }

        public void Reset()
        {
            inner.Reset();
        }
    }
}
