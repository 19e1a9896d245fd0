/*
 * Loads an XML asset of task triggers and registers each one with TaskTriggersService. Every child
 * element of the root becomes a trigger. Its own child elements are bound by reflection into T
 * DTOs and added to a Lock as unlock conditions. Parse is a coroutine-style enumerator that logs
 * and stops if the asset is missing, and yields once after everything is registered.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Garvotor.Locks.Definitions;
using Garvotor.Locks.Settings.Parsers.Dtos;
using Garvotor.Tasks.Settings;
using Garvotor.Utils.Assets;
using Garvotor.Xml.Utils;
using UnityEngine;

namespace Garvotor.TaskTriggers.Settings.Parsers
{
    /// <summary>
    /// T needs a parameterless constructor so Bind can create a fresh DTO for each XML condition
    /// element.
    /// </summary>
    public class TaskTriggersSettingsParser<T> : ISettingsParser where T : IUnlockDto, new()
    {
        private readonly string path;

        public TaskTriggersSettingsParser(string path)
        {
            this.path = path;
        }

        public IEnumerator Parse()
        {
            // The path is given without an extension, and ".xml" is appended here.
            var asset = AssetsManager.Load<TextAsset>(path + ".xml");
            if (asset == null)
            {
                Debug.LogErrorFormat("Task triggers settings '{0}' not found", path);
                yield break;
            }

            var document = new XmlDocument();
            // Malformed XML throws out of the enumerator here, before any trigger from this asset
            // is registered.
            document.LoadXml(asset.text);

            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                var element = node as XmlElement;
                // Skips comments, text and any other non-element nodes.
                if (element == null) continue;

                // A fresh Lock per trigger collects the conditions from every child element of the
                // trigger element.
                var conditions = new Lock(-1);
                foreach (XmlNode child in element.ChildNodes)
                {
                    if (child is XmlElement condition) conditions.AddUnlockCondition(Bind(condition).GetUnlockDefinition());
                }

                // A missing times attribute defaults to 1, and non-numeric text throws
                // FormatException; TaskTriggersService treats 0 or less as unlimited.
                var times = element.HasAttribute("times") ? int.Parse(element.GetAttribute("times")) : 1;
                // Missing id or task attributes become empty strings, and a repeated id replaces
                // the earlier trigger.
                TaskTriggersService.AddTrigger(new TaskTrigger(element.GetAttribute("id"), element.GetAttribute("task"), times, conditions));
            }

            yield return null;
        }

        /// <summary>
        /// Creates a T and fills it from the element. A property of type
        /// List&lt;IUnlockDefinition&gt; receives the recursively bound definitions of the
        /// element's child elements. Any other member receives the converted value of the XML
        /// attribute named by its XmlAttributeAttribute.
        /// </summary>
        private static T Bind(XmlElement element)
        {
            var dto = new T();
            foreach (var member in typeof(T).GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (member is PropertyInfo conditions && conditions.PropertyType == typeof(List<IUnlockDefinition>))
                {
                    var nested = new List<IUnlockDefinition>();
                    foreach (XmlNode child in element.ChildNodes)
                    {
                        if (child is XmlElement condition) nested.Add(Bind(condition).GetUnlockDefinition());
                    }
                    conditions.SetValue(dto, nested);
                    continue;
                }

                // Members without the attribute, or whose named attribute is absent from the
                // element, keep their default values.
                var attribute = member.GetCustomAttribute<Garvotor.Xml.Attributes.XmlAttributeAttribute>();
                if (attribute == null || !element.HasAttribute(attribute.AttributeName)) continue;

                // An explicit Type on the attribute takes precedence; otherwise the field or
                // property type is used, and any member carrying the attribute must be a field or
                // a property.
                var type = attribute.Type ?? (member is FieldInfo field ? field.FieldType : ((PropertyInfo) member).PropertyType);
                ReflectionHelper.SetProperty(dto, member.Name, ReflectionHelper.ConvertToType(type, element.GetAttribute(attribute.AttributeName)));
            }

            return dto;
        }
    }
}
