/*
 * Strategy for the ForwardAndBackZ tap pattern: an eight-step corner sequence that traces a Z and
 * then the same Z in reverse. PatternInputListener picks it through Find.
 */
using System;
using System.Collections.Generic;
using Garvotor.Game.UI.Popups.UserInfoCheatPopup;

namespace Game.UI.Popups.UserInfoCheatPopup
{
    public class ForwardAndBackZetPatternStrategy : BasePatternStrategy
    {
        public ForwardAndBackZetPatternStrategy()
        {
            InitPatternOrder();
        }

        protected override void InitPatternOrder()
        {
            // The constructor builds this list. Its eight entries also set the completion count
            // checked below.
            PatternOrder = new List<InputPosition>
            {
                InputPosition.UP_LEFT,
                InputPosition.UP_RIGHT,
                InputPosition.DOWN_LEFT,
                InputPosition.DOWN_RIGHT,
                InputPosition.DOWN_RIGHT,
                InputPosition.DOWN_LEFT,
                InputPosition.UP_RIGHT,
                InputPosition.UP_LEFT
            };
        }

        public override bool Find(PatternType pattern)
        {
            return pattern.Equals(PatternType.ForwardAndBackZ);
        }

        /// <summary>
        /// Reports completion once the buffer holds as many entries as PatternOrder (8), and clears
        /// the buffer so the next attempt starts empty. This check looks only at the count, not at
        /// which positions were buffered.
        /// </summary>
        protected override bool CheckPatternCompletition(List<Tuple<InputPosition, bool>> inputPositionBuffer)
        {
            if (inputPositionBuffer.Count == PatternOrder.Count)
            {
                ClearBuffer(inputPositionBuffer);
                return true;
            }

            return false;
        }
    }
}
