/*
 * Builds a Color from a list of integer components read by CsvHelper. Empty or null text gives
 * Color's default value. Three components get an alpha of 255, so "255,128,0" is opaque
 * orange-red. Otherwise the first four components are used as r, g, b, a.
 */
using System;
using Garvotor.Xml.Utils;
using UnityEngine;

namespace Garvotor.Tasks.Settings.Mappers.Resolver
{
    public class ColorResolverMapper : ITypeResolverMapper
    {
        public string TypeName
        {
            get
            {
                return "Color";
            }
        }

        public Type Type
        {
            get
            {
                return typeof(Color);
            }
        }

        /// <summary>
        /// Declared virtual so a subclass can change how colour text is read.
        /// </summary>
        public virtual object Map(string typeSource, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return (Color)ReflectionHelper.GetDefaultValue(Type);
            }

            var rgba = CsvHelper.GetIntegers(value);

            if (rgba.Length == 3)
            {
                return ColorUtils.Create(rgba[0], rgba[1], rgba[2], 255);
            }

            return ColorUtils.Create(rgba[0], rgba[1], rgba[2],rgba[3]);
        }
    }
}
