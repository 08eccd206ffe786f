/*
 * Extension methods that scan a sequence once to find positions, extremes, partitions, splits and
 * range labels. Most of them walk a single enumerator by hand and treat an empty sequence as a
 * special case, returning -1, an empty list or a single null. ChunkBy is the involved part: it
 * lazily groups runs of consecutive elements that share a key. All of its chunks read from one
 * shared source enumerator, so each chunk must be drained before the next one is built, and a lock
 * keeps a chunk's own enumeration and that draining from both advancing the enumerator at once.
 * Split, TakeUntil and ChunkBy are lazy iterators, while the min, max, index and partition helpers
 * enumerate eagerly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// https://stackoverflow.com/questions/1302014/how-can-i-find-the-index-of-a-given-item-in-an-ienumerable#1302015
using System.Collections.Immutable;
using Dratanor.Foundation;

namespace Dratanor.Library.Extensions;

public static class IEnumerableExtensions
{
    /// <summary>
    /// Returns the index of the first value that is not null.
    /// </summary>
    /// <see href="https://stackoverflow.com/a/51176505"/>
    public static int FindFirstNonNullIndex<T>(this IEnumerable<T> source)
    {
        // Counts the positions already passed, so [null, null, "a"] returns 2; for a non-nullable
        // value type every item differs from null, so any non-empty sequence returns 0.
        var index = 0;
        foreach (var item in source)
        {
            if (item != null)
            {
                return index;
            }

            ++index;
        }

        return -1;
    }

    /// <summary>
    /// Uses the key type's default equality to decide whether neighbouring elements belong to the
    /// same chunk.
    /// </summary>
    public static IEnumerable<IGrouping<TKey, TSource>> ChunkBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
    {
        return ChunkBy(source, keySelector, EqualityComparer<TKey>.Default);
    }

    /// <summary>
    /// Groups only adjacent elements, unlike GroupBy: keys [1,1,2,1] give three chunks keyed 1, 2
    /// and 1, and an empty source gives no chunks.
    /// </summary>
    public static IEnumerable<IGrouping<TKey, TSource>> ChunkBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
    {
        // One enumerator serves every chunk; its Current at the start of each pass is the first
        // element that did not fit the previous chunk.
        using var enumerator = source.GetEnumerator();
        if (!enumerator.MoveNext())
        {
            yield break;
        }

        Chunk<TKey, TSource> chunk = null!;
        while (true)
        {
            var key = keySelector(enumerator.Current);
            // The predicate captures this pass's key, so an element stays in the chunk only while
            // its key compares equal to the key of the chunk's first element.
            chunk = new Chunk<TKey, TSource>(key, enumerator, value => comparer.Equals(key, keySelector(value)));

            yield return chunk;

            // Runs after the consumer asks for the next chunk and reads the rest of the current
            // one into its list, leaving the enumerator on the next chunk's first element. For
            // [1,1,2] the first chunk copies the second 1, stops at 2 and returns false, so a
            // chunk keyed 2 follows; that chunk reaches the end, returns true and the loop breaks.
            if (chunk.CopyAllChunkElements())
            {
                break;
            }
        }
    }

    /// <summary>
    /// Holds the chunk's elements as a singly linked list that grows from _head to _tail as
    /// elements are copied from the shared enumerator. Elements read once are kept, so the chunk
    /// can be enumerated again after the source has moved on.
    /// </summary>
    private class Chunk<TKey, TSource> : IGrouping<TKey, TSource>
    {
        /// <summary>
        /// Serialises CopyNextChunkElement between the chunk's own enumerator and
        /// CopyAllChunkElements.
        /// </summary>
        private readonly System.Threading.Lock _lock = new();
        private readonly ChunkItem _head;
        private readonly TKey _key;
        private IEnumerator<TSource>? _enumerator;
        private Func<TSource, bool>? _predicate;
        private ChunkItem? _tail;
        /// <summary>
        /// Set by the last copy step; true means the source ran out inside this chunk, so ChunkBy
        /// makes no further chunks.
        /// </summary>
        internal bool isLastSourceElement;

        public Chunk(TKey key, IEnumerator<TSource> enumerator, Func<TSource, bool> predicate)
        {
            _key = key;
            _enumerator = enumerator;
            _predicate = predicate;

            // The element that opened the chunk is always its first item, so a chunk is never
            // empty.
            _head = new ChunkItem(enumerator.Current);
            _tail = _head;
        }

        /// <summary>
        /// _tail becomes null only after the element following the last copied one has been looked
        /// at and rejected, or the source has ended.
        /// </summary>
        private bool DoneCopyingChunk => _tail == null;

        public TKey Key => _key;

        private void CopyNextChunkElement()
        {
            if (_enumerator == null)
            {
                throw new InvalidOperationException($"{_enumerator} cannot be null");
            }

            if (_predicate == null)
            {
                throw new InvalidOperationException($"{_predicate} cannot be null");
            }

            if (_tail == null)
            {
                throw new InvalidOperationException($"{_tail} cannot be null");
            }

            // Advances the shared enumerator, which also moves every later chunk's starting point.
            isLastSourceElement = !_enumerator.MoveNext();

            // On a key mismatch or the end of the source the enumerator and predicate are dropped,
            // so this chunk never reads the source again; the rejected element stays in Current
            // for the next chunk.
            if (isLastSourceElement || !_predicate(_enumerator.Current))
            {
                _enumerator = null;
                _predicate = null;
            }
            else
            {
                _tail.Next = new ChunkItem(_enumerator.Current);
            }

            // Either moves to the new node or, after the last element, to null, which marks the
            // chunk as done.
            _tail = _tail.Next;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal bool CopyAllChunkElements()
        {
            while (true)
            {
                // The lock is taken for each single copy step rather than the whole loop, so a
                // chunk enumerator on another thread can interleave between steps.
                using var scope = _lock.EnterScope();
                if (DoneCopyingChunk)
                {
                    return isLastSourceElement;
                }

                CopyNextChunkElement();
            }
        }

        public IEnumerator<TSource> GetEnumerator()
        {
            var current = _head;
            while (current != null)
            {
                yield return current.Value;
                using (var scope = _lock.EnterScope())
                {
                    // Only when the reader is at the last copied node does it pull one more
                    // element from the source; earlier nodes are just followed through Next.
                    if (current == _tail)
                    {
                        CopyNextChunkElement();
                    }
                }

                // After the final copy step the tail node's Next stays null, which ends the loop.
                current = current.Next;
            }
        }

        private class ChunkItem
        {
            public readonly TSource Value;
            public ChunkItem? Next;

            public ChunkItem(TSource value)
            {
                Value = value;
            }
        }
    }

    /// <summary>
    /// Returns an enumerable that gets converted to null if it is empty
    /// </summary>
    /// <see href="https://github.com/morelinq/MoreLINQ/blob/master/MoreLinq/DefaultIfEmptyBy.cs"/>
    /// <see href="https://stackoverflow.com/a/6500933"/>
    public static IEnumerable<T?> NullIfEmpty<T>(this IEnumerable<T> source)
        where T : struct
    {
        ArgumentNullException.ThrowIfNull(source, nameof(source));

        // An empty source yields exactly one null, and a non-empty one yields every item unchanged
        // as a nullable value; [] gives [null] and [4, 5] gives [4, 5].
        using var iter = source.GetEnumerator();

        if (!iter.MoveNext())
        {
            yield return null;
            yield break;
        }

        // Keeps one item of lookahead so each item is yielded only once the next MoveNext has run,
        // and the last one after the loop.
        T item = iter.Current;

        while (iter.MoveNext())
        {
            yield return item;
            item = iter.Current;
        }

        yield return item;
    }

    /// <summary>
    /// Returns true if the enumerable contains duplicates, false if all the values in the enumerable are unique
    /// </summary>
    public static bool ContainsDuplicates<T>(this IEnumerable<T> enumerable)
    {
        // All stops at the first item that Add rejects, so enumeration ends at the first duplicate
        // found; an empty sequence returns false.
        var set = new HashSet<T>();

        // HashSet.Add returns false if it contains the item
        return !enumerable.All(set.Add);
    }

    /// <summary>
    /// Object.Equals can return invalid result if the implementation of equals is both broken and does not adhere to specifications but throws.
    /// https://referencesource.microsoft.com/#mscorlib/system/collections/generic/equalitycomparer.cs,dbec32d9bad13ad9
    /// </summary>
    public static int IndexOf<T>(this IEnumerable<T> items, T item)
    {
        // Compares with the type's default equality comparer and returns the first matching
        // position or -1.
        return FindIndex(items, i => EqualityComparer<T>.Default.Equals(item, i));
    }

    /// <summary>
    /// classic triplicate of FindIndex. 
    /// </summary>
    public static int IndexOf<T1, T2>(this IEnumerable<T1> elements, Func<T1, T2> select, T2 item)
        where T2 : IEquatable<T2>

    {
        // Compares each projected value with item using IEquatable Equals; [("a",1),("b",2)] with
        // a selector on the number and item 2 returns 1.
        var index = 0;
        foreach (var element in elements)
        {
            if (select(element).Equals(item))
            {
                return index;
            }

            ++index;
        }

        return -1;
    }

    /// <summary>
    /// Finds the index of the first item matching an expression in an enumerable
    /// </summary>
    public static int FindIndex<T>(this IEnumerable<T> items, Func<T, bool> predicate)
    {
        ArgumentNullException.ThrowIfNull(items, nameof(items));
        ArgumentNullException.ThrowIfNull(predicate, nameof(predicate));

        // Arguments are checked before enumeration starts, and -1 means no item matched or the
        // sequence was empty.
        var index = 0;

        foreach (var item in items)
        {
            if (predicate(item))
            {
                return index;
            }

            ++index;
        }

        return -1;
    }

    /// <summary>
    /// Returns all items that share the maximum key.
    /// </summary>
    public static IList<TSource> MaxByFast<TSource, TKey>(this IEnumerable<TSource> sequence, Func<TSource, TKey> keySelector)
    {
        // Returns every element whose key is the largest, in source order; keys [2,5,5,3] give
        // both elements with key 5, and an empty sequence gives an empty list.
        var listOfSequenceT = new List<TSource>();

        using var enumerator = sequence.GetEnumerator();

        if (!enumerator.MoveNext())
        {
            return listOfSequenceT;
        }

        listOfSequenceT.Add(enumerator.Current);
        var maxValueKey = keySelector(enumerator.Current);
        var comparer = Comparer<TKey>.Default;

        while (enumerator.MoveNext())
        {
            TKey key = keySelector(enumerator.Current);
            int compare = comparer.Compare(key, maxValueKey);

            // A key equal to the current maximum extends the list, while a strictly greater one
            // discards all earlier candidates.
            if (compare == 0)
            {
                // The same
                listOfSequenceT.Add(enumerator.Current);
            }
            else if (compare > 0)
            {
                // New Max
                listOfSequenceT.Clear();
                listOfSequenceT.Add(enumerator.Current);
                maxValueKey = key;
            }
        }

        return listOfSequenceT;
    }

    public static int MaxIndex<T>(this IEnumerable<T> sequence) where T : IComparable<T>
    {
        // -1 stays the result for an empty sequence.
        int maxIndex = -1;
        T? maxValue = default;
        var index = 0;
        foreach (var value in sequence)
        {
            // Ties keep the earlier index because only a strictly greater value replaces the
            // maximum, so [3,7,7] returns 1; the maxIndex check also accepts the first element
            // when T is a value type whose default is never null.
            if (maxValue is null || maxIndex == -1 || value.CompareTo(maxValue) > 0)
            {
                maxIndex = index;
                maxValue = value;
            }

            index++;
        }

        return maxIndex;
    }

    /// <see href="https://learn.microsoft.com/en-us/dotnet/api/system.linq.enumerable.minby"/>
    public static IList<TSource> MinByFast<TSource, TKey>(this IEnumerable<TSource> sequence, Func<TSource, TKey> keySelector)
    {
        // Mirrors MaxByFast with the comparison reversed: keys [4,1,1,6] give both elements with
        // key 1, and an empty sequence gives an empty list.
        var listOfSequenceT = new List<TSource>();

        using var enumerator = sequence.GetEnumerator();

        if (!enumerator.MoveNext())
        {
            return listOfSequenceT;
        }

        listOfSequenceT.Add(enumerator.Current);
        var minValueKey = keySelector(enumerator.Current);
        var comparer = Comparer<TKey>.Default;

        while (enumerator.MoveNext())
        {
            TKey key = keySelector(enumerator.Current);
            int compare = comparer.Compare(key, minValueKey);

            if (compare == 0)
            {
                // The same
                listOfSequenceT.Add(enumerator.Current);
            }
            else if (compare < 0)
            {
                // New Min
                listOfSequenceT.Clear();
                listOfSequenceT.Add(enumerator.Current);
                minValueKey = key;
            }
        }

        return listOfSequenceT;
    }

    public static (DateTime min, DateTime max) MinMax(this IEnumerable<DateTime> self)
    {
        ArgumentNullException.ThrowIfNull(self, nameof(self));

        using IEnumerator<DateTime> it = self.GetEnumerator();
        // Unlike the list-returning helpers, an empty sequence throws here because no pair can be
        // formed.
        if (!it.MoveNext())
        {
            throw new InvalidOperationException("Sequence contains no elements");
        }

        // The first element seeds both ends, so a single element is both the minimum and the
        // maximum, and else-if is enough because a value below min cannot also exceed max.
        DateTime min = it.Current;
        DateTime max = it.Current;
        while (it.MoveNext())
        {
            DateTime val = it.Current;
            if (val < min)
            {
                min = val;
            }
            else if (val > max)
            {
                max = val;
            }
        }

        return (min, max);
    }

    public static (double min, double max) MinMax(this IEnumerable<double> self)
    {
        ArgumentNullException.ThrowIfNull(self, nameof(self));

        using IEnumerator<double> it = self.GetEnumerator();
        // Same single pass as the DateTime overload; [3.5, -1, 2] gives (-1, 3.5).
        if (!it.MoveNext())
        {
            throw new InvalidOperationException("Sequence contains no elements");
        }

        double min = it.Current;
        double max = it.Current;
        while (it.MoveNext())
        {
            double val = it.Current;
            if (val < min)
            {
                min = val;
            }
            else if (val > max)
            {
                max = val;
            }
        }

        return (min, max);
    }

    public static (int min, int max) MinMax(this IEnumerable<int> self)
    {
        ArgumentNullException.ThrowIfNull(self, nameof(self));

        using IEnumerator<int> it = self.GetEnumerator();
        // Same single pass as the other overloads; [4, 9, 2] gives (2, 9).
        if (!it.MoveNext())
        {
            throw new InvalidOperationException("Sequence contains no elements");
        }

        var min = it.Current;
        var max = it.Current;
        while (it.MoveNext())
        {
            var val = it.Current;
            if (val < min)
            {
                min = val;
            }
            else if (val > max)
            {
                max = val;
            }
        }

        return (min, max);
    }

    /// <summary>
    /// Sorts every element into one of two builders in a single pass, keeping source order within
    /// each.
    /// </summary>
    public static (ImmutableArray<T>, ImmutableArray<T>) Partition<T>(
        this IEnumerable<T> self, 
        Func<T, bool> predicate)
    {
        var trueVals = ImmutableArray.CreateBuilder<T>();
        var falseVals = ImmutableArray.CreateBuilder<T>();

        foreach (T val in self)
        {
            if (predicate(val))
            {
                trueVals.Add(val);
            }
            else
            {
                falseVals.Add(val);
            }
        }

        // The first array holds the elements that failed the predicate and the second those that
        // passed; [1,2,3] with "is even" gives ([1,3], [2]).
        return (falseVals.ToImmutable(), trueVals.ToImmutable());
    }

    /// <summary>
    /// Because double.NaN would pollute the data series
    /// </summary>
    public static double? NullableSum(this IEnumerable<double?> self)
    {
        // Starts from null and adds only non-null values, so [null, 2, null, 3] gives 5, while an
        // empty or all-null sequence gives null instead of 0.
        return self.Aggregate<double?, double?>(
            null,
            (a, n) => n.HasValue
                ? a.HasValue
                    ? a.Value + n.Value
                    : n
                : a);
    }

    /// <summary>
    /// Splits the input sequence into multiple sequences using the specified predicate.
    /// </summary>
    /// <typeparam name="T">The type of element in the input sequence.</typeparam>
    /// <param name="input">The input sequence to split.</param>
    /// <param name="predicate">
    /// The function to use to split this sequence.
    /// The sequence is split when this predicate returns true.
    /// </param>
    public static IEnumerable<IEnumerable<T>> Split<T>(this IEnumerable<T> input,
            Func<T, bool> predicate)
    {
        // Need to return an empty sequence.
        // This is also what we'd get when splitting based on a final element,
        // because we need to have something to add.
        IEnumerable<T> currentSequence = Array.Empty<T>();

        // Items for which the predicate is true end the current part and are left out of every
        // part.
        foreach (var item in input)
        {
            if (predicate(item))
            {
                yield return currentSequence;

                // We mustn't add this item to either sequence
                currentSequence = Array.Empty<T>();
            }
            else
            {
                // Append builds a lazy chain on top of the previous sequence rather than copying
                // into a list.
                currentSequence = currentSequence.Append(item);
            }
        }

        // Always yields a final part, so [1,0,2,3,0] split on zero gives [1], [2,3] and [], and an
        // empty input gives one empty part.
        yield return currentSequence;
    }

    /// <see href="https://stackoverflow.com/a/9472741"/>
    public static IEnumerable<TSource> TakeUntil<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
    {
        ArgumentNullException.ThrowIfNull(source, nameof(source));
        ArgumentNullException.ThrowIfNull(predicate, nameof(predicate));

        // Because the iterator is a separate local function, the null checks above run when
        // TakeUntil is called rather than on the first MoveNext.
        return Iterator();

        IEnumerable<TSource> Iterator()
        {
            foreach (TSource item in source)
            {
                // Yields an item before testing it, so the first matching item is included:
                // [1,2,3,4] until x == 3 gives [1,2,3].
                yield return item;
                if (predicate(item))
                {
                    break;
                }
            }
        }
    }

    public static string ToRangeString(this IEnumerable<int> range)
    {
        return range.ToRangeString(i => i.ToString());
    }

    /// <summary>
    /// Summarizes a sequence of ints as comma-separated values and ranges of consecutive values, 
    /// e.g. [1,2,3,5,8] -> "1-3, 5, 8".
    /// </summary>
    /// <see href="https://stackoverflow.com/a/7828215"/>
    public static string ToRangeString(this IEnumerable<int> range, Func<int,string> transformer)
    {
        // Removes duplicates, sorts, folds the values into a stack of (start, end) runs with the
        // newest run on top, reverses it into ascending order, formats each run and joins the
        // labels with ", ". For [5,1,2,3,8,3] the values become [1,2,3,5,8], the stack ends as
        // (8,8), (5,5), (1,3) from the top, and the result is "1-3, 5, 8"; an empty input yields
        // an empty string.
        return range
            .Distinct()
            .OrderBy(i => i)
            .Aggregate(ImmutableStack<(int start, int end)>.Empty, (stack, index) =>
            {
                if (stack.IsEmpty)
                {
                    // The first value opens a run that starts and ends on itself.
                    return ImmutableStack.Create((index, index));
                }

                // Pop the previous range to inspect it
                stack = stack.Pop(out var cur);

                // After sorting and removing duplicates a value is either exactly one past the
                // current run's end or further away, never inside the run.
                if (index == cur.end + 1)
                {
                    // This index extends the current range
                    return stack.Push((cur.start, index));
                }
                else
                {
                    // This index cannot be added to the current range
                    return stack.Push(cur).Push((index, index));
                }
            })
            .Reverse()
            .Select(x => x.start == x.end
                ? transformer(x.start)
                : transformer(x.start) + "-" + transformer(x.end))
            .Pipe(x => string.Join(", ", x));
    }

    /// <summary>
    /// Runs the sequence once and hands on its items, so later enumerations do not run it again.
    /// </summary>
    public static IEnumerable<T> ForceEvaluation<T>(this IEnumerable<T> source) => source.ToArray();
}
