/*
 * Result of a command's Validate step: either the shared Ok instance or a failure that carries a
 * RejectCause.
 */
namespace Game.Api
{
    public class Validation
    {
        /// <summary>
        /// Ok is a single shared instance. Because the success constructor is private, no other
        /// successful Validation can be built.
        /// </summary>
        public static readonly Validation Ok = new Validation(true);

        private Validation(bool success)
        {
            Success = success;
        }

        /// <summary>
        /// Every failure needs a cause. On Ok, Cause is left at the default value of RejectCause.
        /// </summary>
        public Validation(RejectCause cause) : this(false)
        {
            Cause = cause;
        }

        public bool Success { get; private set; }
        public RejectCause Cause { get; private set; }
    }
}
