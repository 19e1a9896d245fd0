/*
 * Mirrors another AsyncResult, but fails with a "timeout" error if it has not finished by a
 * deadline measured in real time.
 */
using System;
using UnityEngine;

namespace Game.Utils
{
    public class TimeAsyncResultWrapper<T> : AsyncResult<T>
    {
        private readonly AsyncResult<T> wrapped;
        private readonly float deadline;

        public TimeAsyncResultWrapper(AsyncResult<T> wrapped, TimeSpan timeout)
        {
            this.wrapped = wrapped;
            // realtimeSinceStartup ignores Time.timeScale, so pausing the game does not pause the
            // deadline; a 5 s timeout created at 10 s expires at 15 s.
            deadline = Time.realtimeSinceStartup + (float)timeout.TotalSeconds;
        }

        public override bool IsDone
        {
            get
            {
                if (!base.IsDone)
                {
                    // Nothing is copied until IsDone is read; once base.IsDone is true, this block
                    // is skipped and later changes in the wrapped result are ignored.
                    if (wrapped.Success) FillData(wrapped.Data);
                    else if (wrapped.Failed) SetError(wrapped.ErrorCode, wrapped.ErrorMessage);
                    else if (Time.realtimeSinceStartup >= deadline) SetError("timeout", "Timed out waiting for the result");
                }
                return base.IsDone;
            }
        }
    }
}
