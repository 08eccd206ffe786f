/*
 * Keeps an ordered list of items and reports every change through a typed CollectionChanged event,
 * refusing direct edits while a change is being handled. Each public edit checks reentrancy,
 * changes the list, calls a protected override hook, raises the event inside a suspend scope of
 * the reentrancy monitor, and then drains any queued appends. EnqueueAdd is the only way to add
 * from inside a handler: the append waits in the queue and runs once the current change has been
 * reported. Subclasses hook in through ValidateItem and the On...Override methods, and the nested
 * Serializer restores the list and replays insert hooks after loading.
 */
using System.Collections.Immutable;
using Dratanor.Events;
using Dratanor.Library.Collections;
using Dratanor.Library.Optimization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Library.Serializable.Collections;

public class RichCollection<TItem> : IRichCollection<TItem>
{
    /// <summary>
    /// Holds the items in order; it is the only member the serializer writes.
    /// </summary>
    private readonly List<TItem> _itemsSource;
    /// <summary>
    /// Appends requested through EnqueueAdd while the collection is busy, kept in
    /// first-in-first-out order and drained by each On... method after its event.
    /// </summary>
    private readonly Queue<InsertOperation> _insertQueue = new();
    /// <summary>
    /// While IsSuspended is set, CheckReentrancy throws and EnqueueAdd defers its append to the
    /// queue.
    /// </summary>
    private readonly SuspendService _reentrencyMonitor;

    private EventSource<RichCollection<TItem>, NotifyCollectionChangedEventArgs<TItem>> _collectionChanged;

    public RichCollection()
    {
        _itemsSource = new List<TItem>();
        _reentrencyMonitor = new SuspendService();
    }

    /// <summary>
    /// Each initial item goes through Add, so ValidateItem and OnItemInsertedOverride run per item;
    /// in a derived class they run before that class's constructor body.
    /// </summary>
    public RichCollection(IEnumerable<TItem> intialItems) : this()
    {
        if (intialItems == null)
        {
            throw new ArgumentNullException(nameof(intialItems));
        }

        foreach (var item in intialItems)
        {
            Add(item);
        }
    }

    public int Count => _itemsSource.Count;

    public IEvent<IRichCollection<TItem>, NotifyCollectionChangedEventArgs<TItem>> CollectionChanged =>
        _collectionChanged.Get();

    public TItem this[int index]
    {
        get => _itemsSource[index];
        set => ReplaceItem(value, index);
    }

    /// <summary>
    /// Validation happens here, so an invalid item throws at the EnqueueAdd call rather than later
    /// when the queue drains; when not busy the append runs at once.
    /// </summary>
    private void EnqueueInsertOperation(InsertOperation operation)
    {
        ValidateItem(operation.Item);

        if (_reentrencyMonitor.IsSuspended)
        {
            _insertQueue.Enqueue(operation);
        }
        else
        {
            PerformInsertOperation(operation);
        }
    }

    /// <summary>
    /// Each performed insert drains the queue again through OnInserted, and the loop runs until
    /// nothing is left, so appends queued by handlers of queued appends also run, in order.
    /// </summary>
    private void FlushInsertQueue()
    {
        while (_insertQueue.Count > 0)
        {
            var operation = _insertQueue.Dequeue();
            PerformInsertOperation(operation);
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    System.Collections.Generic.IEnumerator<TItem> System.Collections.Generic.IEnumerable<TItem>.GetEnumerator()
    {
        return _itemsSource.GetEnumerator();
    }

    private void InsertItem(TItem item, int index)
    {
        CheckReentrancy();
        ValidateItem(item);
        InsertSingleItem(item, index);
    }

    private void InsertSingleItem(TItem item, int index)
    {
        // The scope stays open across OnInserted, so the override hook runs while busy and any
        // guarded edit it attempts throws.
        using var _ = _reentrencyMonitor.Suspend();

        _itemsSource.Insert(index, item);
        OnInserted(index, item);
    }

    private void MoveItem(int oldIndex, int newIndex)
    {
        CheckReentrancy();

        var oldItem = _itemsSource[oldIndex];

        // Removing first means newIndex refers to the list without the item: [A,B,C] with
        // Move(0,2) becomes [B,C] and then [B,C,A].
        _itemsSource.RemoveAt(oldIndex);
        _itemsSource.Insert(newIndex, oldItem);

        OnMoved(oldItem, oldIndex, newIndex);
    }

    private void OnCleared(ImmutableArray<TItem> oldItems)
    {
        OnItemsClearedOverride(oldItems);

        var eventArgs = NotifyCollectionChangedEventArgs<TItem>.Reset(oldItems);
        OnCollectionChanged(eventArgs);

        FlushInsertQueue();
    }

    /// <summary>
    /// Queued adds are drained after any change has been reported, including an insert.
    /// </summary>
    private void OnInserted(int index, TItem item)
    {
        OnItemInsertedOverride(index, item);

        var eventArgs = NotifyCollectionChangedEventArgs<TItem>.Inserted(item, index);
        OnCollectionChanged(eventArgs);

        FlushInsertQueue();
    }

    private void OnMoved(TItem movedItem, int oldIndex, int newIndex)
    {
        OnItemMovedOverride(movedItem, oldIndex, newIndex);

        var eventArgs = NotifyCollectionChangedEventArgs<TItem>.Moved(movedItem, oldIndex, newIndex);
        OnCollectionChanged(eventArgs);

        FlushInsertQueue();
    }

    private void OnRemoved(TItem item, int index)
    {
        OnItemRemovedOverride(index, item);

        var eventArgs = NotifyCollectionChangedEventArgs<TItem>.Removed(item, index);
        OnCollectionChanged(eventArgs);

        FlushInsertQueue();
    }

    private void OnReplaced(TItem oldItem, TItem newItem, int index)
    {
        OnItemReplacedOverride(oldItem, newItem, index);

        var eventArgs = NotifyCollectionChangedEventArgs<TItem>.Replaced(oldItem, newItem, index);
        OnCollectionChanged(eventArgs);

        FlushInsertQueue();
    }

    private void PerformInsertOperation(InsertOperation operation)
    {
        // Distinct is checked when the operation runs, not when it was queued, so two queued adds
        // of the same item yield only one copy.
        if (operation.Distinct && Contains(operation.Item))
        {
            return;
        }

        // InsertLastOperation is the only operation kind and appends at the current Count.
        if (operation is InsertLastOperation)
        {
            InsertSingleItem(operation.Item, Count);
        }
    }

    private void RemoveItemAt(int index)
    {
        CheckReentrancy();

        var item = _itemsSource[index];
        _itemsSource.RemoveAt(index);

        OnRemoved(item, index);
    }

    private void ReplaceItem(TItem newItem, int index)
    {
        CheckReentrancy();

        ValidateItem(newItem);

        var oldItem = this[index];

        // The same instance already at that index changes nothing and raises no event; for value
        // types the boxed arguments are never the same reference, so the replace always proceeds.
        if (ReferenceEquals(oldItem, newItem))
        {
            return;
        }

        _itemsSource[index] = newItem;

        OnReplaced(oldItem, newItem, index);
    }

    public void Add(TItem item)
    {
        InsertItem(item, Count);
    }

    [Obsolete("Should be moved to an orderer. Issue #583")]
    public void BringToFront(TItem item)
    {
        var oldIndex = _itemsSource.IndexOf(item);
        Move(oldIndex, _itemsSource.Count - 1);
    }

    protected void CheckReentrancy()
    {
        if (_reentrencyMonitor.IsSuspended)
        {
            throw new InvalidOperationException(
                "Cannot modify a collection during collection changed events.");
        }
    }

    public void Clear()
    {
        CheckReentrancy();

        // The snapshot is taken before clearing so the hook and the Reset event receive the
        // removed items; clearing an empty collection still raises Reset with an empty array.
        var oldItems = _itemsSource.ToImmutableArray();
        _itemsSource.Clear();

        OnCleared(oldItems);
    }

    public bool Contains(TItem item)
    {
        return _itemsSource.Contains(item);
    }

    /// <summary>
    /// Unlike Add, this may be called from a CollectionChanged handler; it skips items already
    /// present, including ones appended by earlier queued adds.
    /// </summary>
    public void EnqueueAdd(TItem item)
    {
        var operation = new InsertLastOperation(item, true);
        EnqueueInsertOperation(operation);
    }

    public IEnumerator<TItem> GetEnumerator()
    {
        return _itemsSource.GetEnumerator();
    }

    public int IndexOf(TItem item)
    {
        return _itemsSource.IndexOf(item);
    }

    public void Insert(int index, TItem item)
    {
        InsertItem(item, index);
    }

    public void Move(int oldIndex, int newIndex)
    {
        MoveItem(oldIndex, newIndex);
    }

    public void Move(TItem item, int newIndex)
    {
        // An absent item gives -1, and the list access in MoveItem then throws
        // ArgumentOutOfRangeException.
        var oldIndex = _itemsSource.IndexOf(item);
        MoveItem(oldIndex, newIndex);
    }

    protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs<TItem> e)
    {
        // Handlers run inside a suspend scope, so any edit they attempt other than EnqueueAdd
        // throws InvalidOperationException; an override that skips base raises nothing.
        using var _ = _reentrencyMonitor.Suspend();

        _collectionChanged.Raise(this, e);
    }

    protected virtual void OnItemInsertedOverride(int index, TItem item)
    {
    }

    protected virtual void OnItemMovedOverride(TItem item, int oldIndex, int newIndex)
    {
    }

    protected virtual void OnItemRemovedOverride(int index, TItem item)
    {
    }

    protected virtual void OnItemReplacedOverride(TItem oldItem, TItem newItem, int index)
    {
    }

    protected virtual void OnItemsClearedOverride(ImmutableArray<TItem> oldItems)
    {
    }

    public void RemoveAt(int index)
    {
        RemoveItemAt(index);
    }

    public void Remove(TItem item)
    {
        var index = _itemsSource.IndexOf(item);

        // Removing an absent item throws ArgumentException.
        if (index == -1)
        {
            throw new ArgumentException(
                "Could not remove the provided item becuase it was not in the collection.");
        }

        RemoveItemAt(index);
    }

    [Obsolete("Should be moved to an orderer. Issue #583")]
    public void SendToBack(TItem item)
    {
        var oldIndex = _itemsSource.IndexOf(item);
        Move(oldIndex, 0);
    }

    /// <summary>
    /// Override to reject items by throwing; called for Add, Insert, the indexer setter and
    /// EnqueueAdd, but not for moves.
    /// </summary>
    protected virtual void ValidateItem(TItem item)
    {
    }

    private class InsertLastOperation : InsertOperation
    {
        public InsertLastOperation(TItem item, bool distinct) : base(item, distinct)
        {
        }
    }

    /// <summary>
    /// A pending insert request: the item and whether to skip it when it is already present.
    /// </summary>
    private abstract class InsertOperation
    {
        protected InsertOperation(TItem item, bool distinct)
        {
            Item = item;
            Distinct = distinct;
        }

        public bool Distinct { get; }

        public TItem Item { get; }
    }

    public sealed class Serializer : CompositeSerializer<RichCollection<TItem>>
    {
        protected override void Configure()
        {
            // With the constructor skipped, the monitor and the queue are not written and are
            // recreated by the two initializations below.
            SkipConstructor = true;

            RegisterMember(0, x => x!._itemsSource);
            RegisterInitialization(x => x._reentrencyMonitor, _ => new());
            RegisterInitialization(x => x._insertQueue, _ => new());

            // Replays OnItemInsertedOverride for each item in index order so subclass state is
            // rebuilt; ValidateItem is not called and no CollectionChanged event is raised.
            SetCallbackAfterDeserialization(instance =>
            {
                for (var index = 0; index < instance._itemsSource.Count; index++)
                {
                    var item = instance._itemsSource[index];
                    instance.OnItemInsertedOverride(index, item);
                }

                return instance;
            });
        }
    }
}
