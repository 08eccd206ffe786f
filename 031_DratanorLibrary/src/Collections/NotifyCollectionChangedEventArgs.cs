#nullable enable

using System.Collections.Immutable;
using System.Collections.Specialized;

namespace Dratanor.Library.Collections;

/// <summary>
/// Typed change report of a collection. Items and indexes are those of the one change: an insert
/// has NewItems and NewStartingIndex, a removal OldItems and OldStartingIndex, a move both indexes
/// for the same item, a replace both item lists at one index, and a reset the old items with no
/// index (-1).
/// </summary>
public sealed class NotifyCollectionChangedEventArgs<TItem> : EventArgs
{
    internal NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action,
        ImmutableArray<TItem> newItems, int newStartingIndex,
        ImmutableArray<TItem> oldItems, int oldStartingIndex)
    {
        Action = action;
        NewItems = newItems;
        NewStartingIndex = newStartingIndex;
        OldItems = oldItems;
        OldStartingIndex = oldStartingIndex;
    }

    public NotifyCollectionChangedAction Action { get; }

    public ImmutableArray<TItem> NewItems { get; }

    public int NewStartingIndex { get; }

    public ImmutableArray<TItem> OldItems { get; }

    public int OldStartingIndex { get; }

    public static NotifyCollectionChangedEventArgs<TItem> Inserted(TItem item, int index)
        => new(NotifyCollectionChangedAction.Add, [item], index, [], -1);

    public static NotifyCollectionChangedEventArgs<TItem> Removed(TItem item, int index)
        => new(NotifyCollectionChangedAction.Remove, [], -1, [item], index);

    public static NotifyCollectionChangedEventArgs<TItem> Moved(TItem item, int oldIndex, int newIndex)
        => new(NotifyCollectionChangedAction.Move, [item], newIndex, [item], oldIndex);

    public static NotifyCollectionChangedEventArgs<TItem> Replaced(TItem oldItem, TItem newItem, int index)
        => new(NotifyCollectionChangedAction.Replace, [newItem], index, [oldItem], index);

    public static NotifyCollectionChangedEventArgs<TItem> Reset(IEnumerable<TItem> oldItems)
        => new(NotifyCollectionChangedAction.Reset, [], -1, [.. oldItems], -1);
}
