/*
 * Describes an enumerable stack contract whose changes are reported through a collection-changed
 * event typed to the stack itself.
 */
using Dratanor.Library.Collections;

namespace Dratanor.Library.Serializable.Collections;

public interface IObservableStack<TItem> : INotifyCollectionChanged<IObservableStack<TItem>, TItem>, IEnumerable<TItem>
{
    int Count { get; }
    void Clear();
    bool Contains(TItem item);

    TItem Peek();
    TItem Pop();
    void Push(TItem item);
}
