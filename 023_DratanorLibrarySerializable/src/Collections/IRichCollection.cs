/*
 * Contract for an ordered, index-addressable collection that can be edited, reordered and observed
 * through a change event typed to this interface.
 */
using Dratanor.Library.Collections;

namespace Dratanor.Library.Serializable.Collections;

public interface IRichCollection<TItem> : IEnumerable<TItem>, INotifyCollectionChanged<IRichCollection<TItem>, TItem>
{
    int Count { get; }

    /// <summary>
    /// Read-only through this interface; RichCollection adds a setter that replaces the item and
    /// raises a Replace change.
    /// </summary>
    TItem this[int index] { get; }

    void Add(TItem item);

    [Obsolete("Should be moved to an orderer. Issue #583")]
    void BringToFront(TItem item);

    void Clear();

    bool Contains(TItem item);

    int IndexOf(TItem item);

    void Insert(int index, TItem item);

    void Move(int oldIndex, int newIndex);

    void Move(TItem item, int newIndex);

    void RemoveAt(int index);

    void Remove(TItem item);

    [Obsolete("Should be moved to an orderer. Issue #583")]
    void SendToBack(TItem item);
}
