/*
 * Read-only indexed view of a collection that can be enumerated, searched with Contains and
 * observed through a typed change event.
 */
using Dratanor.Library.Collections;

namespace Dratanor.Library.Serializable.Collections;

public interface IReadOnlyObservableCollection<TItem> : IEnumerable<TItem>,
    INotifyCollectionChanged<IReadOnlyObservableCollection<TItem>, TItem>
{
    int Count { get; }
    TItem this[int index] { get; }
    bool Contains(TItem item);
}
