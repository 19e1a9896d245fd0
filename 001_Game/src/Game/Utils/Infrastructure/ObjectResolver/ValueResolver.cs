/*
 * Resolvers turn a definition of type T into a value; the nested default resolver ignores the
 * definition and returns one fixed object.
 */
using System;

namespace Game.Utils.Infrastructure.ObjectResolver
{
    public abstract class ValueResolver<T>
    {
        public abstract object Resolve(T definition);

        /// <summary>
        /// Hides object.GetType with new, so typeof(T) is returned only when the call goes through
        /// a ValueResolver&lt;T&gt; reference.
        /// </summary>
        public new virtual Type GetType()
        {
            return typeof(T);
        }

        public class DefaultValueResolver : ValueResolver<T>
        {
            private readonly object value;

            public DefaultValueResolver(object value)
            {
                this.value = value;
            }

            public override object Resolve(T definition)
            {
                return value;
            }
        }
    }
}
