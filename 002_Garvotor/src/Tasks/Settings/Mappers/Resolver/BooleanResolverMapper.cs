/*
 * Maps text to a bool with bool.TryParse, which ignores case and surrounding whitespace. Null,
 * empty or unrecognised text yields false rather than an error.
 */
using System;

namespace Garvotor.Tasks.Settings.Mappers.Resolver
{
    public class BooleanResolverMapper : ITypeResolverMapper
    {
        public string TypeName
        {
            get
            {
                return "bool";
            }
        }

        public Type Type
        {
            get
            {
                return typeof(bool);
            }
        }

        public object Map(string typeSource, string value)
        {
            bool val;
            if (bool.TryParse(value, out val))
            {
                return val;
            }

            return false;
        }
    }
}
