/*
 * Gives typed orderers an untyped face. Subclasses implement only the abstract typed members. The
 * explicit ICollectionOrderer members cast every item to TItem, copy the items into a list and
 * forward to the typed member of the same name, passing index arguments through unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Library.Collections.Ordering;

/// <summary>
/// Base of the typed orderers: the untyped members cast the items and call the typed ones.
/// </summary>
public abstract class CollectionOrderer<TItem> : ICollectionOrderer<TItem>
{
    public abstract int Count { get; }

    public abstract void BringForward(IEnumerable<TItem> items);

    public abstract void BringToFront(IEnumerable<TItem> items);

    public abstract bool CanBringForward(IEnumerable<TItem> items);

    public abstract bool CanBringToFront(IEnumerable<TItem> items);

    public abstract bool CanMove(IEnumerable<TItem> items, int index);

    public abstract bool CanSendBackward(IEnumerable<TItem> items);

    public abstract bool CanSendToBack(IEnumerable<TItem> items);

    public abstract void Move(IEnumerable<TItem> items, int index);

    public abstract void SendBackward(IEnumerable<TItem> items);

    public abstract void SendToBack(IEnumerable<TItem> items);

    /// <summary>
    /// ToList forces the cast over every item before the typed member runs. An item that is not a
    /// TItem therefore throws InvalidCastException before anything is moved, and the typed member
    /// gets a list it may enumerate more than once.
    /// </summary>
    void ICollectionOrderer.BringForward(IEnumerable items) => BringForward(items.Cast<TItem>().ToList());

    void ICollectionOrderer.BringToFront(IEnumerable items) => BringToFront(items.Cast<TItem>().ToList());

    bool ICollectionOrderer.CanBringForward(IEnumerable items) => CanBringForward(items.Cast<TItem>().ToList());

    bool ICollectionOrderer.CanBringToFront(IEnumerable items) => CanBringToFront(items.Cast<TItem>().ToList());

    bool ICollectionOrderer.CanMove(IEnumerable items, int index) => CanMove(items.Cast<TItem>().ToList(), index);

    bool ICollectionOrderer.CanSendBackward(IEnumerable items) => CanSendBackward(items.Cast<TItem>().ToList());

    bool ICollectionOrderer.CanSendToBack(IEnumerable items) => CanSendToBack(items.Cast<TItem>().ToList());

    void ICollectionOrderer.Move(IEnumerable items, int index) => Move(items.Cast<TItem>().ToList(), index);

    void ICollectionOrderer.SendBackward(IEnumerable items) => SendBackward(items.Cast<TItem>().ToList());

    void ICollectionOrderer.SendToBack(IEnumerable items) => SendToBack(items.Cast<TItem>().ToList());
}
