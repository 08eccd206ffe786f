/*
 * Mirrors an observable source collection as a list of proxies, one for each source item and at
 * the same index. The constructor fills the list from the source's current items and then
 * subscribes to the source's change event. OnSourceChanged applies each change to the list and
 * raises a matching change event of its own, passing every dropped proxy to ReleaseProxy.
 * Subclasses can override CreateProxy and ReleaseProxy to control how proxies are built and let
 * go.
 */
using System.Collections.Specialized;
using Dratanor.Events;
using Dratanor.Library.Collections;

namespace Dratanor.Library.Serializable.Collections;

/// <summary>
/// Keeps one proxy per source item, in the source's order, and follows the source's single-item
/// changes; each inserted source item gets a fresh proxy.
/// </summary>
public class ProxyCollection<TSource, TProxy> : IReadOnlyObservableCollection<TProxy>
{
    /// <summary>
    /// Holds the proxies; index i belongs to source item i as long as every source change arrives
    /// through OnSourceChanged.
    /// </summary>
    private readonly List<TProxy> _items = new();
    private EventSource<IReadOnlyObservableCollection<TProxy>, NotifyCollectionChangedEventArgs<TProxy>> _collectionChanged;
    private EventListener _listener;

    public ProxyCollection(IReadOnlyObservableCollection<TSource> source, Func<TSource, TProxy> proxyGenerator)
    {
        ArgumentNullException.ThrowIfNull(source);
        ProxyGenerator = proxyGenerator ?? throw new ArgumentNullException(nameof(proxyGenerator));

        // The initial proxies are built in source order before the subscription, and no change
        // event is raised for them.
        foreach (var item in source)
            _items.Add(CreateProxy(item));

        _listener.SubscribeStrong(source.CollectionChanged, OnSourceChanged);
    }

    private Func<TSource, TProxy> ProxyGenerator { get; }

    public IEvent<IReadOnlyObservableCollection<TProxy>, NotifyCollectionChangedEventArgs<TProxy>> CollectionChanged => _collectionChanged.Get();

    public int Count => _items.Count;

    public TProxy this[int index] => _items[index];

    public bool Contains(TProxy item) => _items.Contains(item);

    public IEnumerator<TProxy> GetEnumerator() => _items.GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// Calls the generator; the constructor and every add, replace and reset build their proxies
    /// through this method, so an override applies to all of them.
    /// </summary>
    protected virtual TProxy CreateProxy(TSource item) => ProxyGenerator(item);

    /// <summary>
    /// Called for every proxy dropped by a remove, replace or reset, after it has left the list.
    /// Moved proxies are kept and are not released. Does nothing here.
    /// </summary>
    protected virtual void ReleaseProxy(TProxy proxy)
    {
    }

    private void OnSourceChanged(IReadOnlyObservableCollection<TSource> sender, NotifyCollectionChangedEventArgs<TSource> args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                // Proxies are inserted one at a time at consecutive indexes, each with its own
                // insert event: two new items at index 3 give inserts at 3 and then 4.
                for (var i = 0; i < args.NewItems.Length; i++)
                    Insert(args.NewStartingIndex + i, CreateProxy(args.NewItems[i]));
                break;
            case NotifyCollectionChangedAction.Remove:
                // Removes from the last old item backwards so the indexes still to be removed stay
                // valid: three items from index 2 are removed at 4, 3 and 2, with one event each.
                for (var i = args.OldItems.Length - 1; i >= 0; i--)
                    RemoveAt(args.OldStartingIndex + i);
                break;
            case NotifyCollectionChangedAction.Move:
                // Only the item at OldStartingIndex is moved. The same proxy object changes place,
                // so it is neither released nor rebuilt.
                var moved = _items[args.OldStartingIndex];
                _items.RemoveAt(args.OldStartingIndex);
                _items.Insert(args.NewStartingIndex, moved);
                _collectionChanged.Raise(this, NotifyCollectionChangedEventArgs<TProxy>.Moved(moved, args.OldStartingIndex, args.NewStartingIndex));
                break;
            case NotifyCollectionChangedAction.Replace:
                // The slot comes from NewStartingIndex and only NewItems[0] gets a proxy. The old
                // proxy is released after its replacement is in place and before the event is
                // raised.
                var old = _items[args.NewStartingIndex];
                var replacement = CreateProxy(args.NewItems[0]);
                _items[args.NewStartingIndex] = replacement;
                ReleaseProxy(old);
                _collectionChanged.Raise(this, NotifyCollectionChangedEventArgs<TProxy>.Replaced(old, replacement, args.NewStartingIndex));
                break;
            case NotifyCollectionChangedAction.Reset:
                // The old proxies are copied before the clear so they can still be released and
                // named in the reset event; the list is then rebuilt from the sender's current
                // contents.
                var oldItems = _items.ToList();
                _items.Clear();
                foreach (var proxy in oldItems)
                    ReleaseProxy(proxy);
                foreach (var item in sender)
                    _items.Add(CreateProxy(item));
                _collectionChanged.Raise(this, NotifyCollectionChangedEventArgs<TProxy>.Reset(oldItems));
                break;
        }
    }

    /// <summary>
    /// The list is changed before the event is raised, so handlers see the collection after the
    /// insert.
    /// </summary>
    private void Insert(int index, TProxy proxy)
    {
        _items.Insert(index, proxy);
        _collectionChanged.Raise(this, NotifyCollectionChangedEventArgs<TProxy>.Inserted(proxy, index));
    }

    private void RemoveAt(int index)
    {
        // The proxy is read first so it can be released and named in the removed event with its
        // old index.
        var proxy = _items[index];
        _items.RemoveAt(index);
        ReleaseProxy(proxy);
        _collectionChanged.Raise(this, NotifyCollectionChangedEventArgs<TProxy>.Removed(proxy, index));
    }
}
