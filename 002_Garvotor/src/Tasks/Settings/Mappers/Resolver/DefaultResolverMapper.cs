/*
 * Acts as the fallback mapper: it looks up typeSource by name through
 * ReflectionHelper.GetCustomType and throws when no type is found. Empty or null text gives the
 * type's default value. Any other text is converted with ReflectionHelper.ConvertToType.
 */
using System;
using Garvotor.Xml.Utils;

namespace Garvotor.Tasks.Settings.Mappers.Resolver
{
    public class DefaultResolverMapper : ITypeResolverMapper
    {
        public string TypeName
        {
            get
            {
                return "default";
            }
        }

        public Type Type
        {
            get
            {
                return typeof(object);
            }
        }

        public object Map(string typeSource, string value)
        {
            var customType = ReflectionHelper.GetCustomType(typeSource);

            if (customType == null)
            {
                throw new Exception("Type " + typeSource + " not found.");
            }

            if (string.IsNullOrEmpty(value))
            {
                return ReflectionHelper.GetDefaultValue(customType);
            }

            return ReflectionHelper.ConvertToType(customType,value);
        }
    }
}
