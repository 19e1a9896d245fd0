/*
 * Reads the optional readyToCollect attribute and passes it into a new DailyRewardUnlockDefinition
 * on each request.
 */
using Garvotor.Locks.Definitions;
using Garvotor.Locks.Settings.Parsers.Dtos;
using Garvotor.Xml.Attributes;
using Game.Locks.Definitions;

namespace Game.Locks.Parsers
{
    public class DailyRewardUnlockDto : IUnlockDto
    {
        [XmlAttribute(AttributeName = "readyToCollect", Type = typeof(bool?))]
        public bool? ReadyToCollect { get; set; }

        public IUnlockDefinition GetUnlockDefinition()
        {
            return new DailyRewardUnlockDefinition(ReadyToCollect);
        }
    }
}
