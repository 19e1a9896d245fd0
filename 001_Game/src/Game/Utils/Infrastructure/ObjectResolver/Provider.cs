/*
 * Base for registries that map a Type to a ValueResolver<T>; subclasses fill the map in Configure
 * with calls shaped like Bind(type).To(resolver).
 */
using System;
using System.Collections.Generic;

namespace Game.Utils.Infrastructure.ObjectResolver
{
    public abstract class Provider<T>
    {
        protected readonly Dictionary<Type, ValueResolver<T>> Resolvers = new Dictionary<Type, ValueResolver<T>>();

        protected Provider()
        {
            // Configure runs inside the base constructor, before any subclass constructor body, so
            // fields assigned in that body are still unset here.
            Configure();
        }

        protected abstract void Configure();

        protected Binding Bind(Type type)
        {
            return new Binding(this, type);
        }

        protected class Binding
        {
            private readonly Provider<T> provider;
            private readonly Type type;

            public Binding(Provider<T> provider, Type type)
            {
                this.provider = provider;
                this.type = type;
            }

            public void To(ValueResolver<T> resolver)
            {
                // The indexer assignment means binding the same type twice replaces the earlier
                // resolver instead of throwing.
                provider.Resolvers[type] = resolver;
            }
        }
    }
}
