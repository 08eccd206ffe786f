using System.Collections.Specialized;

namespace Dratanor.Events.Natives;

/// <summary>
/// The CollectionChanged event of a collection as an <see cref="IEvent{TSender,TArgs}"/>.
/// </summary>
public sealed class NativeCollectionChangedEvent<TCollection>(TCollection collection)
    : NativeEventBase<TCollection, NotifyCollectionChangedEventArgs, NotifyCollectionChangedEventHandler>(
        h => collection.CollectionChanged += h, h => collection.CollectionChanged -= h)
    where TCollection : INotifyCollectionChanged;
