/*
 * Unlock condition exposing a name and a parameter summary string.
 */
namespace Garvotor.Locks.Definitions
{
    public interface IUnlockDefinition
    {
        string Name { get; }
        string ParamsStr { get; }
    }
}
