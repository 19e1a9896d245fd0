/*
 * Keeps at most one value per concrete runtime type. Get<T> falls back to the first stored value
 * assignable to T and caches it under T, so Add must also drop those cached keys when it replaces
 * a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Utils.Collections
{
    public class TypeDictionary<V> where V : class
    {
        private Dictionary<Type, V> objects = new Dictionary<Type, V>();

        public TypeDictionary()
        {
            //noop
        }

        public bool ContainsType(Type type)
        {
            return objects.ContainsKey(type);
        }

        public void Add(V value)
        {
            V oldValue;
            Type type = value.GetType();

            if (objects.TryGetValue(type, out oldValue))
            {
                // The predicate matches every entry holding the replaced instance, including keys
                // that Get cached for it.
                objects.RemoveWhere((key, otherValue) => object.ReferenceEquals(otherValue, oldValue));
            }

            objects[type] = value;
        }

        public V Get<T>()
        {
            Type type = typeof(T);

            if (ContainsType(type))
            {
                return objects[type];
            }

            // When nothing fits, this returns null, since V is a class.
            V value = objects.Values.FirstOrDefault(val => type.IsInstanceOfType(val));
            if (value != null)
            {
                objects[type] = value;
            }

            return value;
        }

        public void Clear()
        {
            objects.Clear();
        }
    }
}
