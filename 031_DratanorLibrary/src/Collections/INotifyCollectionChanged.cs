#nullable enable

using Dratanor.Events;

namespace Dratanor.Library.Collections;

/// <summary>
/// Notifies listeners of dynamic changes, such as when items get added and removed or the whole list is refreshed.
/// </summary>
public interface INotifyCollectionChanged<out TSender, TItem>
{
    /// <summary>
    /// Occurs when the items list of the collection has changed, or the collection is reset.
    /// </summary>
    IEvent<TSender, NotifyCollectionChangedEventArgs<TItem>> CollectionChanged { get; }
}
