/*
 * Has no attributes and returns a new parameterless DeepLinkUnlockDefinition on each call.
 */
using Garvotor.Locks.Definitions;
using Garvotor.Locks.Settings.Parsers.Dtos;
using Game.Locks.Definitions;

namespace Game.Locks.Parsers
{
    public class DeepLinkUnlockDto : IUnlockDto
    {
        public IUnlockDefinition GetUnlockDefinition()
        {
            return new DeepLinkUnlockDefinition();
        }
    }
}
