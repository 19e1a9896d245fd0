/*
 * Gives static access to one shared SingleInstanceFactory of mappers. Every caller in the program
 * sees the same registrations, Override replaces the one for a mapper type, and Clear resets them
 * all.
 */
using Garvotor.Tasks.Settings.Parsers.Mappers;
using Garvotor.Tasks.Utils.Collections;

namespace Garvotor.Tasks.Settings.Mappers
{
    public class MapperFactory
    {
        private static SingleInstanceFactory<IMapper> factory = new SingleInstanceFactory<IMapper>();

        public static void Override<T>(IMapper mapper) where T : IMapper
        {
            factory.Set<T>(mapper);
        }

        public static T Get<T>() where T : IMapper, new()
        {
            return factory.Get<T>();
        }

        public static void Clear()
        {
            factory.Clear();
        }
    }
}
