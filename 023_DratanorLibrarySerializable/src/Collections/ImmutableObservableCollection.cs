using Dratanor.Events;
using Dratanor.Library.Collections;

namespace Dratanor.Library.Serializable.Collections;

/// <summary>
/// A list that only its owner changes, by handing over the new contents; each change is reported
/// item by item (insert, remove, move), so proxies built over it follow it one step at a time.
/// </summary>
public sealed class ImmutableObservableCollection<TItem> : IReadOnlyObservableCollection<TItem>
{
    private readonly List<TItem> _items = new();
    private EventSource<IReadOnlyObservableCollection<TItem>, NotifyCollectionChangedEventArgs<TItem>> _collectionChanged;

    public IEvent<IReadOnlyObservableCollection<TItem>, NotifyCollectionChangedEventArgs<TItem>> CollectionChanged => _collectionChanged.Get();

    public int Count => _items.Count;

    public TItem this[int index] => _items[index];

    public bool Contains(TItem item) => _items.Contains(item);

    public IEnumerator<TItem> GetEnumerator() => _items.GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

    public void AddRange(IEnumerable<TItem> items)
    {
        foreach (var item in items.ToList())
            Insert(_items.Count, item);
    }

    /// <summary>
    /// Makes the list equal to <paramref name="items"/>: items that are gone are removed, items
    /// still present are moved into place and new ones inserted, so an unchanged item keeps its
    /// proxy.
    /// </summary>
    public void UpdateItems(IEnumerable<TItem> items)
    {
        var target = items.ToList();
        var comparer = EqualityComparer<TItem>.Default;

        for (var i = _items.Count - 1; i >= 0; i--)
        {
            if (!target.Contains(_items[i], comparer))
                RemoveAt(i);
        }

        for (var i = 0; i < target.Count; i++)
        {
            if (i < _items.Count && comparer.Equals(_items[i], target[i]))
                continue;

            var found = _items.FindIndex(i, x => comparer.Equals(x, target[i]));
            if (found >= 0)
                Move(found, i);
            else
                Insert(i, target[i]);
        }

        for (var i = _items.Count - 1; i >= target.Count; i--)
            RemoveAt(i);
    }

    /// <summary>
    /// A live view of this list with each item mapped through <paramref name="selector"/>.
    /// </summary>
    public IReadOnlyObservableCollection<TResult> Selector<TResult>(Func<TItem, TResult> selector, ListChangedEventBehavior behavior)
        => new ProxyCollection<TItem, TResult>(this, selector);

    private void Insert(int index, TItem item)
    {
        _items.Insert(index, item);
        _collectionChanged.Raise(this, NotifyCollectionChangedEventArgs<TItem>.Inserted(item, index));
    }

    private void RemoveAt(int index)
    {
        var item = _items[index];
        _items.RemoveAt(index);
        _collectionChanged.Raise(this, NotifyCollectionChangedEventArgs<TItem>.Removed(item, index));
    }

    private void Move(int oldIndex, int newIndex)
    {
        var item = _items[oldIndex];
        _items.RemoveAt(oldIndex);
        _items.Insert(newIndex, item);
        _collectionChanged.Raise(this, NotifyCollectionChangedEventArgs<TItem>.Moved(item, oldIndex, newIndex));
    }
}
