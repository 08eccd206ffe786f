using System.Collections;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;

namespace Dratanor.Foundation
{
    /// <summary>
    /// An immutable list: every change returns a new list and leaves this one as it was. Two
    /// lists are equal when they hold equal items in the same order.
    /// </summary>
    [CollectionBuilder(typeof(FunctionalList), nameof(FunctionalList.Create))]
    public sealed class FunctionalList<T> : IEnumerable<T>, IEquatable<FunctionalList<T>>
    {
        public static readonly FunctionalList<T> Empty = new FunctionalList<T>(ImmutableArray<T>.Empty);

        private readonly ImmutableArray<T> _items;

        internal FunctionalList(ImmutableArray<T> items)
        {
            _items = items.IsDefault ? ImmutableArray<T>.Empty : items;
        }

        public int Length => _items.Length;

        public T this[int index] => _items[index];

        public FunctionalList<T> SetItem(int index, T item) => new FunctionalList<T>(_items.SetItem(index, item));

        public FunctionalList<T> Add(T item) => new FunctionalList<T>(_items.Add(item));

        public FunctionalList<T> AddRange(IEnumerable<T> items) => new FunctionalList<T>(_items.AddRange(items));

        /// <summary>
        /// Removes the first item equal to <paramref name="item"/>; without one, the list is returned as it is.
        /// </summary>
        public FunctionalList<T> Remove(T item)
        {
            var index = _items.IndexOf(item);
            return index < 0 ? this : new FunctionalList<T>(_items.RemoveAt(index));
        }

        /// <summary>
        /// Removes every item equal to one of <paramref name="items"/>.
        /// </summary>
        public FunctionalList<T> RemoveRange(IEnumerable<T> items) => new FunctionalList<T>(_items.RemoveRange(items));

        public FunctionalList<T> RemoveAll(Predicate<T> match) => new FunctionalList<T>(_items.RemoveAll(match));

        /// <summary>
        /// Keeps the items that match, in their order.
        /// </summary>
        public FunctionalList<T> Filter(Func<T, bool> predicate) => new FunctionalList<T>(_items.Where(predicate).ToImmutableArray());

        public FunctionalList<TResult> Map<TResult>(Func<T, TResult> selector) => new FunctionalList<TResult>(_items.Select(selector).ToImmutableArray());

        /// <summary>
        /// The first item that matches, or default when none does.
        /// </summary>
        public T Find(Predicate<T> match)
        {
            foreach (var item in _items)
            {
                if (match(item))
                {
                    return item;
                }
            }

            return default;
        }

        /// <summary>
        /// Replaces the first item equal to <paramref name="oldValue"/>; throws when there is none.
        /// </summary>
        public FunctionalList<T> Replace(T oldValue, T newValue) => new FunctionalList<T>(_items.Replace(oldValue, newValue));

        public IEnumerable<T> ToEnumerable() => _items;

        public ImmutableArray<T>.Enumerator GetEnumerator() => _items.GetEnumerator();

        IEnumerator<T> IEnumerable<T>.GetEnumerator() => ((IEnumerable<T>)_items).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable)_items).GetEnumerator();

        public bool Equals(FunctionalList<T> other) =>
            other != null && (ReferenceEquals(this, other) || _items.SequenceEqual(other._items));

        public override bool Equals(object obj) => Equals(obj as FunctionalList<T>);

        public override int GetHashCode()
        {
            var hash = new HashCode();
            foreach (var item in _items)
            {
                hash.Add(item);
            }

            return hash.ToHashCode();
        }
    }
}
