/*
 * Routes string-to-type conversion by type name. On construction it instantiates every concrete
 * ITypeResolverMapper with a parameterless constructor from the interface's assembly.
 * DefaultResolverMapper is left out of that scan and handles any name that is not registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks.Settings.Mappers.Resolver;
using Garvotor.Tasks.Settings.Parsers.Mappers;

namespace Garvotor.Tasks.Settings.Mappers
{
    public class TypeResolverMapper : IMapper
    {
        private readonly Dictionary<string, ITypeResolverMapper> mappers = new Dictionary<string, ITypeResolverMapper>();
        private readonly ITypeResolverMapper defaultMapper = new DefaultResolverMapper();

        public TypeResolverMapper()
        {
            var types = typeof(ITypeResolverMapper).Assembly.GetTypes()
                .Where(t => typeof(ITypeResolverMapper).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface &&
                            t != typeof(DefaultResolverMapper) && t.GetConstructor(Type.EmptyTypes) != null);

            // Add overwrites, so when two mappers share a name the one found later by the scan
            // wins.
            foreach (var type in types) Add((ITypeResolverMapper) Activator.CreateInstance(type));
        }

        public void Add(ITypeResolverMapper mapper)
        {
            mappers[mapper.TypeName] = mapper;
            // Each mapper is reachable by both names, for example "Vector3" and
            // "UnityEngine.Vector3".
            mappers[mapper.Type.ToString()] = mapper;
        }

        public object Map(string typeName, string value)
        {
            ITypeResolverMapper mapper;
            if (!mappers.TryGetValue(typeName, out mapper)) mapper = defaultMapper;

            return mapper.Map(typeName, value);
        }
    }
}
