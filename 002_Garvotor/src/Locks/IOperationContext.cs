/*
 * Memberless context passed through LockService to each unlock checker.
 */
namespace Garvotor.Locks
{
    public interface IOperationContext
    {
    }
}
