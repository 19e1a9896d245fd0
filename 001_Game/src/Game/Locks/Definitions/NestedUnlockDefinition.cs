/*
 * Defines the three ways a nested definition can combine child conditions, and the container that
 * holds the children. NestedUnlockChecker reads both the combining type and the child list.
 */
using Garvotor.Locks.Definitions;
using System.Collections.Generic;
using UnityEngine.Assertions;

namespace Game.Locks.Definitions
{
    /// <summary>
    /// A class used like an enum: the only instances are the three static fields, each registered
    /// under its name so it can be looked up.
    /// </summary>
    public class NestedType
    {
        /// <summary>
        /// This must be declared above Not, And and Or. Static initializers run in text order, and
        /// the constructor adds to this dictionary.
        /// </summary>
        protected static Dictionary<string, NestedType> register = new Dictionary<string, NestedType>();

        public static NestedType Not = new NestedType("NOT");
        public static NestedType And = new NestedType("AND");
        public static NestedType Or = new NestedType("OR");

        protected NestedType(string name)
        {
            Name = name;
            // Dictionary.Add throws on a name that is already registered, so every name can exist
            // only once.
            register.Add(name, this);
        }

        public string Name { get; private set; }

        /// <summary>
        /// The lookup is exact and case-sensitive: "AND" returns And, while "and", null or an
        /// unknown name returns null.
        /// </summary>
        public static NestedType GetByName(string name)
        {
           return name != null && register.ContainsKey(name) ? register[name] : null;
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    public class NestedUnlockDefinition : IUnlockDefinition
    {
        /// <summary>
        /// Starts with an empty child list. The checker throws if the definition is still empty
        /// when it is evaluated.
        /// </summary>
        public NestedUnlockDefinition(NestedType nestedType)
        {
            this.NestedType = nestedType;
            this.unlockConditions = new List<IUnlockDefinition>();
        }

        public string Name
        {
            get
            {
                return "nested";
            }
        }

        public NestedType NestedType { get; protected set; }

        public List<IUnlockDefinition> unlockConditions { get; protected set; }

        /// <summary>
        /// Children are kept in insertion order, which sets the order AND and OR evaluate them in,
        /// and the first child is the one NOT negates.
        /// </summary>
        public void AddUnlockCondition(IUnlockDefinition unlockCondition)
        {
            unlockConditions.Add(unlockCondition);
        }

        public string ParamsStr
        {
            get
            {
                return string.Format("NestedType {0}", NestedType);
            }
        }
    }
}
