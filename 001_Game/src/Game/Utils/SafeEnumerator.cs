/*
 * Wraps a coroutine so that nested IEnumerators run as one flat sequence and the whole chain stops
 * when any level throws. A stack holds the active enumerators: a yielded IEnumerator is pushed and
 * runs to completion before its parent resumes, and any other yielded value is passed out as
 * Current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class SafeEnumerator : IEnumerator
    {
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private readonly Action<Exception> onException;

        public SafeEnumerator(IEnumerator routine) : this(routine, null)
        {
        }

        public SafeEnumerator(IEnumerator routine, Action<Exception> onException)
        {
            stack.Push(routine);
            this.onException = onException;
        }

        public object Current { get; private set; }

        public bool MoveNext()
        {
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    // The whole stack is dropped, so no parent resumes; the error goes to
                    // onException if one was given, otherwise to Unity's log.
                    stack.Clear();
                    Current = null;
                    if (onException != null) onException(e);
                    else Debug.LogException(e);
                    return false;
                }

                if (!moved)
                {
                    // A finished child is popped and its parent is advanced in the same MoveNext
                    // call, so no extra frame is spent.
                    stack.Pop();
                    continue;
                }

                var nested = top.Current as IEnumerator;
                if (nested != null)
                {
                    stack.Push(nested);
                    continue;
                }

                Current = top.Current;
                return true;
            }
            Current = null;
            return false;
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }
    }
}
