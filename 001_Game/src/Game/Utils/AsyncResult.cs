/*
 * Holds the outcome of an asynchronous operation, either data or an error, and can be yielded in a
 * Unity coroutine to wait until one is set. The first FillData or SetError wins, and later calls
 * are ignored.
 */
using UnityEngine;

namespace Game.Utils
{
    public class AsyncResult<T> : CustomYieldInstruction
    {
        private float progress;
        private bool done;

        public AsyncResult()
        {
        }

        public AsyncResult(T data)
        {
            FillData(data);
        }

        public AsyncResult(string errorCode, string errorMessage)
        {
            SetError(errorCode, errorMessage);
        }

        public T Data { get; private set; }
        public string ErrorCode { get; private set; }
        public string ErrorMessage { get; private set; }
        public virtual bool IsDone { get { return done; } }
        /// <summary>
        /// Success and Failed are both false until the result is done.
        /// </summary>
        public bool Success { get { return IsDone && ErrorCode == null; } }
        public bool Failed { get { return IsDone && ErrorCode != null; } }

        public float Progress
        {
            // Reports 1 once done, whatever value was last set.
            get { return IsDone ? 1f : progress; }
            set { progress = value; }
        }

        public override bool keepWaiting
        {
            get { return !IsDone; }
        }

        public void FillData(T data)
        {
            if (done) return;
            Data = data;
            done = true;
        }

        public void SetError(string errorCode, string errorMessage)
        {
            if (done) return;
            // A null code becomes empty so the result still counts as Failed.
            ErrorCode = errorCode ?? string.Empty;
            ErrorMessage = errorMessage;
            done = true;
        }

        public void FillError(string errorCode, string errorMessage)
        {
            SetError(errorCode, errorMessage);
        }
    }
}
