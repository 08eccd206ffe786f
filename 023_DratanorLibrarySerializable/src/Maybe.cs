/*
 * Wraps an optional reference where a null field means empty, so default(Maybe<T>) equals Empty
 * and HasValue only tests the field.
 */
using System;

namespace Dratanor.Foundation
{
    public partial struct Maybe<T>
        where T: class
    {
        public static readonly Maybe<T> Empty = default(Maybe<T>);

        private readonly T _value;

        public static implicit operator Maybe<T>(T value) =>
            value == null ? Empty : new Maybe<T>(value);

        public Maybe(T value)
        {
            _value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public bool HasValue => _value != null;
        /// <summary>
        /// Reading Value on an empty Maybe throws instead of returning null.
        /// </summary>
        public T Value => _value ?? throw new InvalidOperationException("No value to fetch");

        public override string ToString() =>
            HasValue ? $"{nameof(Maybe<T>)}<{typeof(T)}>: {_value}" : "Empty";
    }
}
