/*
 * Strategy for the basic Z tap pattern: top-left, top-right, bottom-left, bottom-right. It is
 * selected when the listener's Pattern is Z.
 */
using System;
using System.Collections.Generic;
using Garvotor.Game.UI.Popups.UserInfoCheatPopup;

namespace Game.UI.Popups.UserInfoCheatPopup
{
    public class ZetBasePatternStrategy : BasePatternStrategy
    {
        /// <summary>
        /// Completion count, held apart from PatternOrder and equal to its four entries.
        /// </summary>
        private int PATTERN_TOUCHES_AMOUNT = 4;

        public ZetBasePatternStrategy()
        {
            InitPatternOrder();
        }

        protected override void InitPatternOrder()
        {
            PatternOrder = new List<InputPosition>
            {
                InputPosition.UP_LEFT,
                InputPosition.UP_RIGHT,
                InputPosition.DOWN_LEFT,
                InputPosition.DOWN_RIGHT,
            };
        }

        public override bool Find(PatternType pattern)
        {
            return pattern.Equals(PatternType.Z);
        }

        protected override bool CheckPatternCompletition(List<Tuple<InputPosition, bool>> inputPositionBuffer)
        {
            // Only the buffer length is compared. At four entries the buffer is cleared and
            // completion is reported.
            if (inputPositionBuffer.Count == PATTERN_TOUCHES_AMOUNT)
            {
                ClearBuffer(inputPositionBuffer);
                return true;
            }

            return false;
        }
    }
}
