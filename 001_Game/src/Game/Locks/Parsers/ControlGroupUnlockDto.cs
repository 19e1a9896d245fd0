/*
 * Reads the groupId attribute and wraps it in a new ControlGroupUnlockDefinition each time a
 * definition is requested.
 */
using Garvotor.Locks.Definitions;
using Garvotor.Locks.Settings.Parsers.Dtos;
using Garvotor.Xml.Attributes;
using Game.Locks.Definitions;

namespace Game.Locks.Parsers
{
    public class ControlGroupUnlockDto : IUnlockDto
    {
        [XmlAttribute(AttributeName = "groupId", Type = typeof(string))]
        public string GroupId { get; set; }

        public IUnlockDefinition GetUnlockDefinition()
        {
            return new ControlGroupUnlockDefinition(GroupId);
        }
    }
}
