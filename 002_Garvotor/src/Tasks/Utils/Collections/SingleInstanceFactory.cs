/*
 * Keeps at most one instance per requested type. Get creates a TU with its parameterless
 * constructor on the first request and returns that same object afterwards, Set replaces the entry
 * for TU, and Clear forgets all entries.
 */
using System;
using System.Collections.Generic;

namespace Garvotor.Tasks.Utils.Collections
{
    public class SingleInstanceFactory<T>
    {
        private readonly Dictionary<Type, T> instances = new Dictionary<Type, T>();

        public void Set<TU>(T instance) where TU : T
        {
            instances[typeof(TU)] = instance;
        }

        public TU Get<TU>() where TU : T, new()
        {
            T instance;
            if (!instances.TryGetValue(typeof(TU), out instance))
            {
                instance = new TU();
                instances.Add(typeof(TU), instance);
            }

            return (TU) instance;
        }

        public void Clear()
        {
            instances.Clear();
        }
    }
}
