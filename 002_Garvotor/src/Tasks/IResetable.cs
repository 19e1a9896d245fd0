/*
 * Single-method contract for objects exposing a parameterless Reset.
 */
namespace Garvotor.Tasks
{
    public interface IResetable
    {
        void Reset();
    }
}
