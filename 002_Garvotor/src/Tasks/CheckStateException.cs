/*
 * Exception carrying a failed check's current and expected states, with a message like "MyCheck
 * failed: current 'a', expected 'b'"; the check name is kept only in the message.
 */
using System;

namespace Garvotor.Tasks
{
    public class CheckStateException : Exception
    {
        public CheckStateException(string checkTaskName, string currentState, string expectedState)
            : base(string.Format("{0} failed: current '{1}', expected '{2}'", checkTaskName, currentState, expectedState))
        {
            CurrentState = currentState;
            ExpectedState = expectedState;
        }

        public string CurrentState { get; private set; }
        public string ExpectedState { get; private set; }
    }
}
