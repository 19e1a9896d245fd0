/*
 * Reads three optional base-building attributes named inactiveSpots, availablePatchToBuy and
 * state. GetUnlockDefinition passes them unchanged into a new BaseBuildingUnlockDefinition.
 */
using Garvotor.Locks.Definitions;
using Garvotor.Locks.Settings.Parsers.Dtos;
using Garvotor.Xml.Attributes;
using Game.Locks.Definitions;

namespace Game.Locks.Parsers
{
    public class BaseBuildingUnlockDto : IUnlockDto
    {

        [XmlAttribute(AttributeName = "inactiveSpots", Type = typeof(int?))]
        public int? InactiveSpots { get; set; }

        [XmlAttribute(AttributeName = "availablePatchToBuy", Type = typeof(bool?))]
        public bool? AvailablePatchToBuy { get; set; }

        [XmlAttribute(AttributeName = "state", Type = typeof(string))]
        public string State { get; set; }

        /// <summary>
        /// Returns a new definition on each call, so later changes to this DTO do not affect
        /// definitions already built.
        /// </summary>
        public IUnlockDefinition GetUnlockDefinition()
        {
            return new BaseBuildingUnlockDefinition(InactiveSpots, AvailablePatchToBuy, State);
        }
    }
}
