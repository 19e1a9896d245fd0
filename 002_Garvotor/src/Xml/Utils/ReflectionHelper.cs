/*
 * Resolves type names and reads or writes members by name, converting text values to the target
 * type. GetCustomType tries C# aliases, its cache and Type.GetType, then each loaded assembly by
 * full name and finally by simple name, and caches every type it finds by search. SetProperty and
 * GetProperty walk from the runtime type up through its base types, so private members of base
 * classes are reachable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Garvotor.Xml.Utils
{
    public static class ReflectionHelper
    {
        private const BindingFlags MemberFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        private static readonly Dictionary<string, Type> aliases = new Dictionary<string, Type>
        {
            {"bool", typeof(bool)}, {"byte", typeof(byte)}, {"char", typeof(char)}, {"short", typeof(short)},
            {"int", typeof(int)}, {"long", typeof(long)}, {"float", typeof(float)}, {"double", typeof(double)},
            {"decimal", typeof(decimal)}, {"string", typeof(string)}, {"object", typeof(object)}
        };

        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static Type GetCustomType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;

            Type type;
            // Misses are not cached, so an unknown name repeats the full search on every call.
            if (aliases.TryGetValue(name, out type) || types.TryGetValue(name, out type)) return type;

            type = Type.GetType(name);
            // Assemblies are searched in this order: the one holding this class, the ones it
            // references, then the rest. OrderBy keeps load order within each group, so the first
            // match wins.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().OrderBy(SearchOrder).ToArray();
            foreach (var assembly in assemblies)
            {
                if (type != null) break;
                type = assembly.GetType(name);
            }

            foreach (var assembly in assemblies)
            {
                if (type != null) break;
                Type[] assemblyTypes;
                try
                {
                    assemblyTypes = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    // A partly loadable assembly still yields the types that did load; the entries
                    // that failed are null and are skipped below.
                    assemblyTypes = e.Types;
                }

                foreach (var candidate in assemblyTypes)
                {
                    // Matching by simple name lets "Foo" find a type whose full name is "Bar.Foo".
                    if (candidate != null && candidate.Name == name)
                    {
                        type = candidate;
                        break;
                    }
                }
            }

            if (type != null) types[name] = type;
            return type;
        }

        private static int SearchOrder(Assembly assembly)
        {
            var own = typeof(ReflectionHelper).Assembly;
            if (assembly == own) return 0;

            var name = assembly.GetName().Name;
            return own.GetReferencedAssemblies().Any(r => r.Name == name) ? 1 : 2;
        }

        public static object GetDefaultValue(Type type)
        {
            // Value types give their zeroed default, such as 0 for int, and reference types give
            // null.
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        public static object ConvertToType(Type type, string value)
        {
            // Nullable targets convert to their underlying type: "5" for int? gives 5, while a
            // null value gives null.
            var target = Nullable.GetUnderlyingType(type) ?? type;

            if (value == null) return GetDefaultValue(type);
            if (target == typeof(string) || target == typeof(object)) return value;
            // Enum names match regardless of case, so "running" parses as Running.
            if (target.IsEnum) return Enum.Parse(target, value, true);

            // The invariant culture makes "1.5" parse as 1.5 whatever the device locale; text that
            // cannot be converted throws.
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        public static T ConvertTo<T>(object value)
        {
            // Values already of type T pass through; other values are converted through their
            // invariant string form.
            if (value is T typed) return typed;
            return (T) ConvertToType(typeof(T), value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        public static void SetProperty(object target, string name, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                // At each level a writable property wins over a field of the same name, and a
                // read-only property falls through to the field check.
                var property = type.GetProperty(name, MemberFlags | BindingFlags.DeclaredOnly);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, ConvertValue(property.PropertyType, value));
                    return;
                }

                var field = type.GetField(name, MemberFlags | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(target, ConvertValue(field.FieldType, value));
                    return;
                }
            }

            // Thrown only after every base type has been searched.
            throw new MissingMemberException(target.GetType().FullName, name);
        }

        public static object GetProperty(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, MemberFlags | BindingFlags.DeclaredOnly);
                if (property != null && property.CanRead) return property.GetValue(target);

                var field = type.GetField(name, MemberFlags | BindingFlags.DeclaredOnly);
                if (field != null) return field.GetValue(target);
            }

            throw new MissingMemberException(target.GetType().FullName, name);
        }

        private static object ConvertValue(Type type, object value)
        {
            // Null, and values already assignable to the member type, are stored unchanged.
            if (value == null || type.IsInstanceOfType(value)) return value;
            return ConvertToType(type, Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }
}
