/*
 * Result of a failed rule check: a short fixed id naming the failure, plus the localized message
 * shown for it.
 */
namespace Game.Logic.FreeMode.FreeModeRules
{
    public class FreeModeRuleError
    {
        public FreeModeRuleError(string errorId, string errorMsg)
        {
            ErrorMsg = errorMsg;
            ErrorId = errorId;
        }

        public string ErrorMsg { get; private set; }
        public string ErrorId { get; private set; }
    }
}
