using System.Collections;

namespace Dratanor.Foundation
{
    /// <summary>
    /// A Maybe reads as a sequence of its one value, or of none when empty.
    /// </summary>
    public partial struct Maybe<T> : IEnumerable<T>
    {
        public IEnumerator<T> GetEnumerator()
        {
            if (HasValue)
            {
                yield return _value;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// The value, or null when empty.
        /// </summary>
        public T GetValueOrDefault() => _value;

        /// <summary>
        /// The value, or the given fallback when empty.
        /// </summary>
        public T GetValueOrDefault(T defaultValue) => HasValue ? _value : defaultValue;

        /// <summary>
        /// True when empty.
        /// </summary>
        public bool None => !HasValue;
    }
}
