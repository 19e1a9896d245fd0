/*
 * Base for detecting a fixed sequence of touch positions. Each Apply call checks the touch against
 * PatternOrder at the index equal to the buffer's length. A match appends the touch; anything else
 * empties the buffer. The subclass then decides whether the buffer completes the pattern. The
 * caller owns the buffer and passes it on every call; subclasses fill PatternOrder through
 * InitPatternOrder.
 */
using Garvotor.Game.UI.Popups.UserInfoCheatPopup;
using System;
using System.Collections.Generic;

namespace Game.UI.Popups.UserInfoCheatPopup
{
    public abstract class BasePatternStrategy
    {
        protected List<InputPosition> PatternOrder;
        public abstract bool Find(PatternType pattern);
        public bool Apply(List<Tuple<InputPosition, bool>> inputPositionBuffer, InputPosition touchPosition)
        {
            return ProcessBuffer(inputPositionBuffer, touchPosition);
        }

        public void ClearBuffer(List<Tuple<InputPosition, bool>> inputPositionBuffer)
        {
            inputPositionBuffer.Clear();
        }
        
        bool ProcessBuffer(List<Tuple<InputPosition, bool>> inputPositionBuffer, InputPosition touchPosition)
        {
            UpdateBuffer(inputPositionBuffer, touchPosition, IsCorrectInputForPattern(inputPositionBuffer, touchPosition));
            bool result = CheckPatternCompletition(inputPositionBuffer);
            return result;
        }

        private void UpdateBuffer(List<Tuple<InputPosition, bool>> inputPositionBuffer, InputPosition touchPosition, bool correctInputForPattern)
        {
            if (correctInputForPattern)
            {
                inputPositionBuffer.Add(new Tuple<InputPosition, bool>(touchPosition, true));
            }
            else
            {
                // The mismatching touch is dropped as well. With pattern A,B,C and buffer A,
                // touching A again leaves an empty buffer rather than a buffer holding A.
                ClearBuffer(inputPositionBuffer);
            }
        }

        private bool IsCorrectInputForPattern(List<Tuple<InputPosition, bool>> inputPositionBuffer, InputPosition touchPosition)
        {
            // A full buffer rejects any further touch, so the next touch clears it.
            if(inputPositionBuffer.Count >= PatternOrder.Count)
            {
                return false;
            }
            
            return PatternOrder[inputPositionBuffer.Count].Equals(touchPosition);
        }
        
        protected abstract bool CheckPatternCompletition(List<Tuple<InputPosition,bool>> inputPositionBuffer);
        protected abstract void InitPatternOrder();
    }
}
