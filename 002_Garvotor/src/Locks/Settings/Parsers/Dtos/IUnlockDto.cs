/*
 * Contract for parsed DTOs that each produce one unlock definition.
 */
using Garvotor.Locks.Definitions;

namespace Garvotor.Locks.Settings.Parsers.Dtos
{
    public interface IUnlockDto
    {
        IUnlockDefinition GetUnlockDefinition();
    }
}
