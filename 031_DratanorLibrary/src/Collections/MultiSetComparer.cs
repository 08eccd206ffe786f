/*
 * Compares two sequences as multisets, treating them as equal when they hold the same elements
 * with the same counts in any order. Equals handles null, shared-reference and collection-count
 * shortcuts, then hands off to HaveMismatchedElement, which builds a per-element count table for
 * each side with GetElementCounts. Nulls are counted apart because they cannot be dictionary keys.
 * GetHashCode sorts element hashes before folding them, so reordered sequences hash alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Library.Collections
{
    public class MultiSetComparer<T> : IEqualityComparer<IEnumerable<T>>
    {
        /// <summary>
        /// Counts each non-null element by T's default equality; nulls only raise nullCount.
        /// </summary>
        private static Dictionary<T, int> GetElementCounts(IEnumerable<T> enumerable, out int nullCount)
        {
            var dictionary = new Dictionary<T, int>();
            nullCount = 0;

            foreach (T element in enumerable)
                if (element == null)
                {
                    nullCount++;
                    continue;
                }

                else
                {
                    // A missing element leaves count at 0, so its first sighting stores 1.
                    dictionary.TryGetValue(element, out int count);
                    count++;
                    dictionary[element] = count;
                }

            return dictionary;
        }

        private static bool HaveMismatchedElement(IEnumerable<T> first, IEnumerable<T> second)
        {
            Dictionary<T, int> firstCounts = GetElementCounts(first, out int firstNullCount);
            Dictionary<T, int> secondCounts = GetElementCounts(second, out int secondNullCount);

            // Equal distinct-key counts plus a matching count for every key of first rule out
            // extra keys in second. Example: {a,a,b} against {a,b,b} passes here but fails on a (2
            // vs 1).
            if (firstNullCount != secondNullCount || firstCounts.Count != secondCounts.Count)
                return true;

            foreach (KeyValuePair<T, int> keyValuePair in firstCounts)
            {
                secondCounts.TryGetValue(keyValuePair.Key, out int secondCount);
                if (keyValuePair.Value != secondCount)
                    return true;
            }

            return false;
        }

        public bool Equals(IEnumerable<T> first, IEnumerable<T> second)
        {
            if (first == null)
                return second == null;

            if (second == null)
                return false;

            if (ReferenceEquals(first, second))
                return true;

            // The count shortcut applies only when both sides are ICollection; otherwise both are
            // enumerated fully.
            if (first is ICollection<T> firstCollection && second is ICollection<T> secondCollection)
            {
                if (firstCollection.Count != secondCollection.Count)
                    return false;

                if (firstCollection.Count == 0)
                    return true;
            }

            return !HaveMismatchedElement(first, second);
        }

        public int GetHashCode(IEnumerable<T> enumerable)
        {
            int result = 17;

            // Ordering by hash makes the fold order-independent, e.g. {x,y} and {y,x} give the
            // same sorted hash list.
            IEnumerable<T> ordered = enumerable.OrderBy(x => x == null ? 0 : x.GetHashCode());

            foreach (T element in ordered)
                result = result * 23 + (element == null ? 0 : element.GetHashCode());

            return result;
        }
    }
}
