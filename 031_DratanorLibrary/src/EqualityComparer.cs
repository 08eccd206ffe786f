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
                // Null on either side, including both sides, is never equal.
                return x != null && y != null && x.SequenceEqual(y);
            }

            public int GetHashCode(IEnumerable<T> obj)
            {
                // Arrays and other IStructuralEquatable sequences hash by content. Any other
                // sequence uses its own GetHashCode.
                return obj is IStructuralEquatable se ? se.GetHashCode(StructuralComparisons.StructuralEqualityComparer) : obj.GetHashCode();
            }
        }
    }
}
