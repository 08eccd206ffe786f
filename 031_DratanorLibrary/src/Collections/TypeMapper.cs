using System;
using System.Collections.Generic;

namespace Dratanor.Library.Collections
{
    /// <summary>
    /// Maps types to values, such as operation types to their handlers; a type with no entry of
    /// its own gets the fallback value.
    /// </summary>
    public sealed class TypeMapper<T>
    {
        private readonly T _fallback;
        private readonly Dictionary<Type, T> _values = new Dictionary<Type, T>();

        public TypeMapper(T fallback)
        {
            _fallback = fallback;
        }

        /// <summary>
        /// Maps TKey to the value; a second value for the same type replaces the first.
        /// </summary>
        public void Add<TKey>(T value)
        {
            _values[typeof(TKey)] = value;
        }

        public T Get(Type type)
        {
            return _values.TryGetValue(type, out var value) ? value : _fallback;
        }
    }
}
