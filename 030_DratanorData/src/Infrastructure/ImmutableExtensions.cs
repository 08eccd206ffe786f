/*
 * Equality and de-duplication helpers for immutable collections whose elements compare by data
 * rather than by reference. Each IsSequenceDataEqual overload checks sizes first, then walks both
 * sides and stops at the first pair whose IsDataEqual fails, so sequences match only position by
 * position; overloads taking a config pass that enum value to every element comparison. The
 * dictionary overloads pair values by key instead, ignoring order, and IsSequenceEqual does the
 * same with plain Equals on the values.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;

namespace Dratanor.Data.Infrastructure;

public static class ImmutableExtensions
{
    /// <summary>
    /// Lazily yields each element whose key has not been seen before, so the first element for
    /// every key wins and keeps its position; for keys a, b, a the first two elements come out and
    /// the third is skipped. Keys are compared with the default equality of TProperty.
    /// </summary>
    public static IEnumerable<T> DistinctBy<T, TProperty>(this ImmutableList<T> source, Func<T, TProperty> keySelector)
    {
        HashSet<TProperty> seenKeys = [];
        foreach (T element in source)
        {
            if (seenKeys.Add(keySelector(element)))
            {
                yield return element;
            }
        }
    }

    public static bool IsSequenceDataEqual<T, TConfig>(this ImmutableArray<T> source, ImmutableArray<T> candidate, TConfig config)
        where T : IDataEquatable<T, TConfig> where TConfig : struct, Enum
    {
        // A length mismatch settles the answer without any element comparison, and equal lengths
        // make the indexed loop below valid for both arrays.
        if (source.Length != candidate.Length)
        {
            return false;
        }

        // Position matters: [x, y] and [y, x] are unequal even when both hold the same data.
        for (int i = 0; i < source.Length; i++)
        {
            if (!source[i].IsDataEqual(candidate[i], config))
            {
                return false;
            }
        }

        return true;
    }

    public static bool IsSequenceDataEqual<T, TConfig>(this ImmutableList<T> source, ImmutableList<T> candidate, TConfig config)
        where T : IDataEquatable<T, TConfig> where TConfig : struct, Enum
    {
        if (source.Count != candidate.Count)
        {
            return false;
        }

        for (int i = 0; i < source.Count; i++)
        {
            if (!source[i].IsDataEqual(candidate[i], config))
            {
                return false;
            }
        }

        return true;
    }

    public static bool IsSequenceDataEqual<T>(this FunctionalList<T> source, FunctionalList<T> candidate) where T : IDataEquatable<T>
    {
        if (source.Length != candidate.Length)
        {
            return false;
        }

        for (int i = 0; i < source.Length; i++)
        {
            if (!source[i].IsDataEqual(candidate[i]))
            {
                return false;
            }
        }

        return true;
    }

    public static bool IsSequenceDataEqual<T, TConfig>(this FunctionalList<T> source, FunctionalList<T> candidate, TConfig config)
        where T : IDataEquatable<T, TConfig> where TConfig : struct, Enum
    {
        if (source.Length != candidate.Length)
        {
            return false;
        }

        for (int i = 0; i < source.Length; i++)
        {
            if (!source[i].IsDataEqual(candidate[i], config))
            {
                return false;
            }
        }

        return true;
    }

    public static bool IsSequenceDataEqual<T>(this ImmutableArray<T> source, ImmutableArray<T> candidate) where T : IDataEquatable<T>
    {
        if (source.Length != candidate.Length)
        {
            return false;
        }

        for (int i = 0; i < source.Length; i++)
        {
            if (!source[i].IsDataEqual(candidate[i]))
            {
                return false;
            }
        }

        return true;
    }

    public static bool IsSequenceDataEqual<T>(this ImmutableList<T> source, ImmutableList<T> candidate) where T : IDataEquatable<T>
    {
        if (source.Count != candidate.Count)
        {
            return false;
        }

        for (int i = 0; i < source.Count; i++)
        {
            if (!source[i].IsDataEqual(candidate[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Handles sequences of unknown length by advancing both enumerators in lockstep instead of
    /// counting first, so each side is enumerated once.
    /// </summary>
    public static bool IsSequenceDataEqual<T>(this IEnumerable<T> source, IEnumerable<T> candidate) where T : IDataEquatable<T>
    {
        IEnumerator<T> leftEnum = source.GetEnumerator();
        IEnumerator<T> rightEnum = candidate.GetEnumerator();

        while (leftEnum.MoveNext())
        {
            // The candidate ran out while the source still has items, so the source is longer.
            if (!rightEnum.MoveNext())
            {
                return false;
            }

            if (!leftEnum.Current.IsDataEqual(rightEnum.Current))
            {
                return false;
            }
        }

        // The source is exhausted, and any item left in the candidate makes it longer; [a, b]
        // against [a, b, c] reaches here and returns false.
        if (rightEnum.MoveNext())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Order-independent comparison: values are paired by key, and each pair is compared with the
    /// given config.
    /// </summary>
    public static bool IsSequenceDataEqual<TKey, TValue, TConfig>(this ImmutableDictionary<TKey, TValue> source, ImmutableDictionary<TKey, TValue> candidate, TConfig config) where TValue : IDataEquatable<TValue, TConfig> where TConfig : struct, Enum
    {
        if (source.Count != candidate.Count)
        {
            return false;
        }

        // With equal counts, finding every source key in the candidate leaves no candidate key
        // unmatched, so no reverse pass is needed.
        foreach (KeyValuePair<TKey, TValue> entry in source)
        {
            if (!candidate.TryGetValue(entry.Key, out TValue? rightValue))
            {
                return false;
            }

            if (!entry.Value.IsDataEqual(rightValue, config))
            {
                return false;
            }
        }

        return true;
    }

    public static bool IsSequenceDataEqual<TKey, TValue>(this ImmutableDictionary<TKey, TValue> source, ImmutableDictionary<TKey, TValue> candidate) where TValue : IDataEquatable<TValue>
    {
        if (source.Count != candidate.Count)
        {
            return false;
        }

        foreach (KeyValuePair<TKey, TValue> entry in source)
        {
            if (!candidate.TryGetValue(entry.Key, out TValue? rightValue))
            {
                return false;
            }

            if (!entry.Value.IsDataEqual(rightValue))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Uses the same key-matching scheme as the data overloads, but compares values with their own
    /// Equals; SparseDataStorage.Equals relies on it.
    /// </summary>
    public static bool IsSequenceEqual<TKey, TValue>(this ImmutableDictionary<TKey, TValue> source, ImmutableDictionary<TKey, TValue> candidate)
    {
        if (source.Count != candidate.Count)
        {
            return false;
        }

        foreach (KeyValuePair<TKey, TValue> pair in source)
        {
            if (!candidate.TryGetValue(pair.Key, out TValue? rightValue))
            {
                return false;
            }

            if (!pair.Value!.Equals(rightValue))
            {
                return false;
            }
        }

        return true;
    }
}
