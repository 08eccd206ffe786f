using System.Collections.Immutable;

namespace Dratanor.Events;

/// <summary>
/// The event behind an <see cref="EventSource{TSender,TArgs}"/>. A raise calls the callbacks added
/// before it, in the order they were added; callbacks added or removed during a raise take effect
/// from the next one.
/// </summary>
internal sealed class Event<TSender, TArgs> : IEvent<TSender, TArgs>, IEventSource<TSender, TArgs>
{
    private readonly Lock _lock = new();
    private ImmutableList<CallbackReference<TSender, TArgs>> _callbacks = ImmutableList<CallbackReference<TSender, TArgs>>.Empty;

    public void Add(EventCallback<TSender, TArgs> callback, bool weak)
    {
        var reference = new CallbackReference<TSender, TArgs>(callback, weak);
        lock (_lock) _callbacks = _callbacks.Add(reference);
    }

    public void Remove(EventCallback<TSender, TArgs> callback)
    {
        lock (_lock)
        {
            int index = _callbacks.FindLastIndex(x => x.Holds(callback));
            if (index >= 0) _callbacks = _callbacks.RemoveAt(index);
        }
    }

    public void Raise(TSender sender, TArgs args)
    {
        foreach (var reference in Volatile.Read(ref _callbacks))
        {
            var callback = reference.Target;
            if (callback != null)
            {
                callback(sender, args);
                continue;
            }

            // The weakly held callback was collected with its listener: drop its entry.
            lock (_lock) _callbacks = _callbacks.Remove(reference);
        }
    }
}
