/*
 * Parses comma-separated text into a Vector3 using the invariant culture.
 */
using System;
using System.Globalization;
using System.Linq;
using Garvotor.Xml.Utils;
using UnityEngine;

namespace Garvotor.Tasks.Settings.Mappers.Resolver
{
    public class Vector3ResolverMapper : ITypeResolverMapper
    {
        public string TypeName
        {
            get
            {
                return "Vector3";
            }
        }

        public Type Type
        {
            get
            {
                return typeof(Vector3);
            }
        }

        public virtual object Map(string typeSource, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                // Null or empty text gives the type's default value, the zero vector.
                return (Vector3)ReflectionHelper.GetDefaultValue(Type);
            }

            // For example, " 1.5, 2,3" yields (1.5, 2, 3); fewer than three parts throws
            // IndexOutOfRangeException, and extra parts are ignored.
            var xyz = value.Split(',').Select(v => float.Parse(v.Trim(), CultureInfo.InvariantCulture)).ToArray();

            return new Vector3(xyz[0], xyz[1], xyz[2]);
        }
    }
}
