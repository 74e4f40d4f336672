/*
 * Stores at most one object per exact runtime type, keyed by GetType(). Adding a second object of
 * the same type replaces the first. GetByType and Get match only that exact type, while
 * GetAllWithType also returns objects whose type derives from or implements the given type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Assets.Scripts.Engine
{
    public class ObjectsDictionary
    {
        private Dictionary<Type, object> _dictionary = new Dictionary<Type, object>();

        public IEnumerable GetAll()
        {
            return _dictionary.Values;
        }

        public IEnumerable GetAllWithType(Type type)
        {
            foreach (KeyValuePair<Type, object> pair in _dictionary)
            {
                // Asking for a base class or interface yields every stored object of a subtype.
                if (type.IsAssignableFrom(pair.Key))
                {
                    yield return pair.Value;
                }
            }
        }

        public object GetByType(Type type)
        {
            if (!_dictionary.ContainsKey(type))
            {
                return null;
            }
            return _dictionary[type];
        }

        public T Get<T>() where T : class
        {
            // Gives null when nothing is stored under exactly T.
            return GetByType(typeof(T)) as T;
        }

        public bool Contains(Type type)
        {
            return _dictionary.ContainsKey(type);
        }

        public void Add(object item)
        {
            _dictionary[item.GetType()] = item;
        }

        public void Delete(object item)
        {
            // Removes whatever object is stored under the item's type, even if it is a different
            // instance.
            _dictionary.Remove(item.GetType());
        }
    }
}
