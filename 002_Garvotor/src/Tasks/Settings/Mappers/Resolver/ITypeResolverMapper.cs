/*
 * Converts a string to a target type, registered under both a short and a full type name.
 */
using System;

namespace Garvotor.Tasks.Settings.Mappers.Resolver
{
    public interface ITypeResolverMapper
    {
        string TypeName { get; }
        Type Type { get; }
        object Map(string typeSource, string value);
    }
}
