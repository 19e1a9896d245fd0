/*
 * Marks a field or property with an XML attribute name and a Type.
 */
using System;

namespace Garvotor.Xml.Attributes
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class XmlAttributeAttribute : Attribute
    {
        public string AttributeName { get; set; }
        public Type Type { get; set; }
    }
}
