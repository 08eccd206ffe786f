/*
 * Supplies a comparer that treats two sequences as equal when their elements match in order, for
 * use as a dictionary or set key comparer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Library
{
    public static class EqualityComparer
    {
        public static IEqualityComparer<IEnumerable<T>> EnumerableOf<T>() => new SequenceEquatableEqualityComparer<T>();

        internal sealed class SequenceEquatableEqualityComparer<T> : IEqualityComparer<IEnumerable<T>>
        {
            public bool Equals(IEnumerable<T> x, IEnumerable<T> y)
            {
                // A null on either side, even both, gives false.
                return x != null && y != null && x.SequenceEqual(y);
            }

            public int GetHashCode(IEnumerable<T> obj)
            {
                // Every sequence hashes by content, matching the element comparison in Equals.
                var comparer = System.Collections.Generic.EqualityComparer<T>.Default;
                int hash = 17;
                // Unchecked lets the fold wrap on overflow; for ints [1, 2]: 17*31+1 = 528, then
                // 528*31+2 = 16370.
                unchecked { foreach (var item in obj) hash = hash * 31 + comparer.GetHashCode(item); }
                return hash;
            }
        }
    }
}
