/*
 * Mirrors an untyped source sequence as a list of proxies, creating one proxy per source element
 * with the supplied generator and keeping them in source order. If the source raises
 * INotifyCollectionChanged events, each Add, Remove, Move, Replace or Reset is applied to the
 * cached proxies by index and re-raised as this collection's own event, carrying proxies instead
 * of source items. Enumeration reads only the cache, so it reflects the source as of the last
 * handled event.
 */
using System.Collections;
using System.Collections.Specialized;

namespace Dratanor.Library.Serializable.Collections;

public sealed class SimpleProxyCollection<TSource, TProxy> : IEnumerable<TProxy>, INotifyCollectionChanged
{
    private readonly Func<TSource, TProxy> _proxyGenerator;
    private readonly List<TProxy> _itemCache = new();
    /// <summary>
    /// Elements are cast to TSource while copying, so an element of another type throws
    /// InvalidCastException.
    /// </summary>
    private readonly IEnumerable _source;

    public SimpleProxyCollection(IEnumerable source, Func<TSource, TProxy> proxyGenerator)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(proxyGenerator);

        _source = source;
        _proxyGenerator = proxyGenerator;

        // The copy is made before subscribing; the Add events raised during it reach no handler,
        // since none can attach before the constructor returns.
        CopyAllElementsFromSource();

        if (source is INotifyCollectionChanged notify)
        {
            notify.CollectionChanged += SourceOnCollectionChanged;
        }
    }

    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    /// <summary>
    /// Appends at the current cache size so proxies keep source order; the same method refills the
    /// cache after a Reset.
    /// </summary>
    private void CopyAllElementsFromSource()
    {
        foreach (TSource value in _source)
        {
            InsertWithoutCascade(_itemCache.Count, value);
        }
    }

    /// <summary>
    /// Yields from the cache, so a change to the cache during enumeration makes the List enumerator
    /// throw.
    /// </summary>
    public IEnumerator<TProxy> GetEnumerator()
    {
        foreach (TProxy proxy in _itemCache)
        {
            yield return proxy;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Only single-item Add and Replace events are handled: a missing item list throws
    /// ArgumentNullException and any count other than one throws ArgumentException.
    /// </summary>
    private static TSource GetSingleItem(IList? items)
    {
        ArgumentNullException.ThrowIfNull(items);

        if (items.Count != 1)
        {
            throw new ArgumentException("The collection must contain exactly one item", nameof(items));
        }

        return (TSource)items[0]!;
    }

    private void InsertedInSource(NotifyCollectionChangedEventArgs e)
    {
        var index = e.NewStartingIndex;

        var item = GetSingleItem(e.NewItems);

        InsertWithoutCascade(index, item);
    }

    /// <summary>
    /// The generator runs once per inserted element, and the new proxy, not the source item, is
    /// reported in the Add event.
    /// </summary>
    private void InsertWithoutCascade(int index, TSource item)
    {
        var proxy = _proxyGenerator(item);

        _itemCache.Insert(index, proxy);

        CollectionChanged?.Invoke(this,
            new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<TProxy> { proxy },
                index));
    }

    /// <summary>
    /// Searches the cache with the default equality of TProxy and returns -1 when the proxy is
    /// absent.
    /// </summary>
    public int IndexOfProxy(TProxy item)
    {
        return _itemCache.IndexOf(item);
    }

    private void MovedInSource(NotifyCollectionChangedEventArgs e)
    {
        var oldIndex = e.OldStartingIndex;
        var newIndex = e.NewStartingIndex;

        MoveWithoutCascade(oldIndex, newIndex);
    }

    /// <summary>
    /// Uses remove-then-insert, so newStartingIndex is the final position: cache [a,b,c] moved from
    /// 0 to 2 ends as [b,c,a].
    /// </summary>
    private void MoveWithoutCascade(int oldStartingIndex, int newStartingIndex)
    {
        var item = _itemCache[oldStartingIndex];

        _itemCache.RemoveAt(oldStartingIndex);
        _itemCache.Insert(newStartingIndex, item);

        CollectionChanged?.Invoke(this,
            new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newStartingIndex,
                oldStartingIndex));
    }

    private void RemovedInSource(NotifyCollectionChangedEventArgs e)
    {
        var index = e.OldStartingIndex;

        RemoveWithoutCascade(index);
    }

    /// <summary>
    /// Only the one proxy at OldStartingIndex is dropped; the removed source items in the event are
    /// not read.
    /// </summary>
    private void RemoveWithoutCascade(int index)
    {
        var proxy = _itemCache[index];

        _itemCache.RemoveAt(index);

        CollectionChanged?.Invoke(this,
            new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new List<TProxy> { proxy },
                index));
    }

    private void ReplacedInSource(NotifyCollectionChangedEventArgs e)
    {
        var index = e.NewStartingIndex;

        var item = GetSingleItem(e.NewItems);

        ReplaceWithoutCascade(index, item);
    }

    /// <summary>
    /// A fresh proxy is generated for the new item, and the replaced proxy is reported as the old
    /// item.
    /// </summary>
    private void ReplaceWithoutCascade(int index, TSource newItem)
    {
        var oldItem = _itemCache[index];
        var newProxy = _proxyGenerator(newItem);

        _itemCache[index] = newProxy;

        CollectionChanged?.Invoke(this,
            new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newProxy, oldItem, index));
    }

    private void ResetInSource()
    {
        ResetWithoutCascade();
    }

    private void ResetWithoutCascade()
    {
        _itemCache.Clear();

        // All proxies are dropped, a Reset is raised, and the cache is then refilled from the source.
        CollectionChanged?.Invoke(this,
            new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

        CopyAllElementsFromSource();
    }

    /// <summary>
    /// Dispatches on the source's action; any value other than the five handled ones throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private void SourceOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Move:
                MovedInSource(e);
                break;
            case NotifyCollectionChangedAction.Add:
                InsertedInSource(e);
                break;
            case NotifyCollectionChangedAction.Remove:
                RemovedInSource(e);
                break;
            case NotifyCollectionChangedAction.Reset:
                ResetInSource();
                break;
            case NotifyCollectionChangedAction.Replace:
                ReplacedInSource(e);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(e));
        }
    }
}
