/*
 * Reads the optional autoTutorial, playRandoms and playStages attributes. Each GetUnlockDefinition
 * call copies them into a new CheatUnlockDefinition.
 */
using Garvotor.Locks.Definitions;
using Garvotor.Locks.Settings.Parsers.Dtos;
using Garvotor.Xml.Attributes;
using Game.Locks.Definitions;

namespace Game.Locks.Parsers
{
    public class CheatUnlockDto : IUnlockDto
    {
        [XmlAttribute(AttributeName = "autoTutorial", Type = typeof(bool?))]
        public bool? AutoTutorial { get; set; }

        [XmlAttribute(AttributeName = "playRandoms", Type = typeof(bool?))]
        public bool? PlayRandoms { get; set; }

        [XmlAttribute(AttributeName = "playStages", Type = typeof(bool?))]
        public bool? PlayStages { get; set; }

        public IUnlockDefinition GetUnlockDefinition()
        {
            return new CheatUnlockDefinition(AutoTutorial, PlayRandoms, PlayStages);
        }
    }
}
