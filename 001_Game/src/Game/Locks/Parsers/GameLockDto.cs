/*
 * Holds the attributes of one lock condition read from XML and turns them into the matching unlock
 * definition. Each XmlAttribute ties an attribute name to a property. Nullable properties can stay
 * null, whereas Level, Visible, IsSet and GameMechanic are plain values that default to 0, false
 * or the first enum member. GetUnlockDefinition switches on Type and passes only the properties
 * that kind of condition uses, so for any one type most properties are ignored. For "nested", it
 * builds a NestedUnlockDefinition and adds every child condition held in Conditions.
 */
using System;
using System.Collections.Generic;
using Garvotor.Locks.Definitions;
using Garvotor.Locks.Settings.Parsers.Dtos;
using Garvotor.Xml.Attributes;
using Game.Locks.Definitions;
using Game.Logic.Gameplay.GameModes;

namespace Game.Locks.Parsers
{
    public class GameLockDto : IUnlockDto
    {
        [XmlAttribute(AttributeName = "type", Type = typeof(string))]
        public string Type { get; set; }

        [XmlAttribute(AttributeName = "id", Type = typeof(string))]
        public string Id { get; set; }

        [XmlAttribute(AttributeName = "state", Type = typeof(string))]
        public string State { get; set; }

        [XmlAttribute(AttributeName = "name", Type = typeof(string))]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "island", Type = typeof(string))]
        public string Island { get; set; }

        /// <summary>
        /// Read only by the "level" case, where an unset value arrives as 0.
        /// </summary>
        [XmlAttribute(AttributeName = "level", Type = typeof(int))]
        public int Level { get; set; }

        /// <summary>
        /// Read only by the "inventory" case.
        /// </summary>
        [XmlAttribute(AttributeName = "count", Type = typeof(int?))]
        public int? Count { get; set; }

        /// <summary>
        /// InactiveSpots and AvailablePatchToBuy feed only the "basebuilding" case, together with
        /// State.
        /// </summary>
        [XmlAttribute(AttributeName = "inactiveSpots", Type = typeof(int?))]
        public int? InactiveSpots { get; set; }

        [XmlAttribute(AttributeName = "availablePatchToBuy", Type = typeof(bool?))]
        public bool? AvailablePatchToBuy { get; set; }

        /// <summary>
        /// AutoTutorial, PlayRandoms and PlayStages feed only the "cheat" case.
        /// </summary>
        [XmlAttribute(AttributeName = "autoTutorial", Type = typeof(bool?))]
        public bool? AutoTutorial { get; set; }

        [XmlAttribute(AttributeName = "playRandoms", Type = typeof(bool?))]
        public bool? PlayRandoms { get; set; }

        [XmlAttribute(AttributeName = "playStages", Type = typeof(bool?))]
        public bool? PlayStages { get; set; }

        [XmlAttribute(AttributeName = "readyToCollect", Type = typeof(bool?))]
        public bool? ReadyToCollect { get; set; }

        /// <summary>
        /// BombsUsed and WrongVoxels feed only the "gameplay" case, together with State,
        /// ChallengeTextId and GameMechanic.
        /// </summary>
        [XmlAttribute(AttributeName = "bombsUsed", Type = typeof(int?))]
        public int? BombsUsed { get; set; }

        [XmlAttribute(AttributeName = "wrongVoxels", Type = typeof(int?))]
        public int? WrongVoxels { get; set; }

        [XmlAttribute(AttributeName = "challengeTextId", Type = typeof(string))]
        public string ChallengeTextId { get; set; }

        /// <summary>
        /// A plain enum, so a gameplay condition that never sets it passes GameMechanics.Normal,
        /// the first member.
        /// </summary>
        [XmlAttribute(AttributeName = "gameMechanic", Type = typeof(GameMechanics))]
        public GameMechanics GameMechanic { get; set; }

        /// <summary>
        /// Passed to the "mapStage" case as one raw string, without being split here.
        /// </summary>
        [XmlAttribute(AttributeName = "stageStates", Type = typeof(string))]
        public string StageStates { get; set; }

        [XmlAttribute(AttributeName = "unlocked", Type = typeof(bool?))]
        public bool? Unlocked { get; set; }

        [XmlAttribute(AttributeName = "locked", Type = typeof(bool?))]
        public bool? Locked { get; set; }

        /// <summary>
        /// A plain bool, so a "uiGroup" condition that never sets it passes false.
        /// </summary>
        [XmlAttribute(AttributeName = "visible", Type = typeof(bool))]
        public bool Visible { get; set; }

        /// <summary>
        /// A plain bool read only by the "profile" case, false unless set.
        /// </summary>
        [XmlAttribute(AttributeName = "isSet", Type = typeof(bool))]
        public bool IsSet { get; set; }

        [XmlAttribute(AttributeName = "firstLogin", Type = typeof(bool?))]
        public bool? FirstLogin { get; set; }

        [XmlAttribute(AttributeName = "isLegacy", Type = typeof(bool?))]
        public bool? IsLegacy { get; set; }

        [XmlAttribute(AttributeName = "creationDateBefore", Type = typeof(DateTime?))]
        public DateTime? CreationDateBefore { get; set; }

        /// <summary>
        /// IsEquals and IsLowerThan feed only the "taskTriggerId" case.
        /// </summary>
        [XmlAttribute(AttributeName = "isEquals", Type = typeof(int?))]
        public int? IsEquals { get; set; }

        [XmlAttribute(AttributeName = "isLowerThan", Type = typeof(int?))]
        public int? IsLowerThan { get; set; }

        /// <summary>
        /// Resolved through NestedType.GetByName only in the "nested" case.
        /// </summary>
        [XmlAttribute(AttributeName = "nestedType", Type = typeof(string))]
        public string NestedType { get; set; }

        /// <summary>
        /// Has no XmlAttribute. Only the "nested" case reads it, and there it must not be null.
        /// </summary>
        public List<IUnlockDefinition> Conditions { get; set; }

        public IUnlockDefinition GetUnlockDefinition()
        {
            // Type strings are matched exactly and case-sensitively. Any other value, including
            // null, reaches the default branch and throws ArgumentException.
            switch (Type)
            {
                case "basebuilding": return new BaseBuildingUnlockDefinition(InactiveSpots, AvailablePatchToBuy, State);
                case "cheat": return new CheatUnlockDefinition(AutoTutorial, PlayRandoms, PlayStages);
                case "controlGroup": return new ControlGroupUnlockDefinition(Id);
                case "dailyReward": return new DailyRewardUnlockDefinition(ReadyToCollect);
                // A deep-link condition takes no attributes.
                case "deepLink": return new DeepLinkUnlockDefinition();
                case "feature": return new FeatureUnlockDefinition(Name);
                case "gameState": return new GameStateUnlockDefinition(Name, Island);
                case "gameplay": return new GameplayUnlockDefinition(BombsUsed, WrongVoxels, State, ChallengeTextId, GameMechanic);
                case "inventoryOpenTab": return new InventoryOpenTabUnlockDefinition(Name);
                case "inventory": return new InventoryUnlockDefinition(Count);
                case "island": return new IslandUnlockDefinition(Id, State);
                case "level": return new LevelUnlockDefinition(Level);
                case "lot": return new LotUnlockDefinition(Id, State);
                case "mapStage": return new MapStageUnlockDefinition(Id, StageStates, Unlocked);
                case "openPopup": return new OpenPopupUnlockDefinition(Name);
                case "openTab": return new OpenTabUnlockDefinition(Name);
                case "patch": return new PatchUnlockDefinition(Id, State);
                case "powerUp": return new PowerUpUnlockDefinition(Id, Locked);
                case "profile": return new ProfileUnlockDefinition(IsSet);
                case "stage": return new StageUnlockDefinition(Id, State);
                case "uiGroup": return new UIGroupUnlockDefinition(Name, Visible);
                // CreationDateBefore is passed on as a nullable DateTime.
                case "user": return new UserUnlockDefinition(Id, FirstLogin, IsLegacy, CreationDateBefore);
                case "taskTriggerId": return new TaskTriggerIdUnlockDefinition(Id, IsEquals, IsLowerThan);
                case "nested":
                    // The type is written as Definitions.NestedType because, inside this class,
                    // the bare name NestedType refers to the string property.
                    var nested = new NestedUnlockDefinition(Definitions.NestedType.GetByName(NestedType));
                    // Children are added in list order; a null Conditions list throws
                    // NullReferenceException here.
                    Conditions.ForEach(nested.AddUnlockCondition);
                    return nested;
                default: throw new ArgumentException("Unknown lock condition type " + Type);
            }
        }
    }
}
