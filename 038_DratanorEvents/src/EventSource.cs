namespace Dratanor.Events;

/// <summary>
/// The field an owner keeps for each of its events: the owner raises it, and hands out
/// <see cref="Get"/> for others to subscribe to. A default field creates its event on first use;
/// <c>new EventSource()</c> creates it at once, so a readonly field works too.
/// </summary>
public struct EventSource<TSender, TArgs>
{
    private Event<TSender, TArgs> _event;

    public EventSource()
    {
        _event = new Event<TSender, TArgs>();
    }

    public IEvent<TSender, TArgs> Get() => GetEvent();

    public IEventSource<TSender, TArgs> GetSource() => GetEvent();

    /// <summary>
    /// Calls every subscribed callback; with no subscriber yet, nothing happens.
    /// </summary>
    public void Raise(TSender sender, TArgs args) => Volatile.Read(ref _event)?.Raise(sender, args);

    private Event<TSender, TArgs> GetEvent()
    {
        if (Volatile.Read(ref _event) == null) Interlocked.CompareExchange(ref _event, new Event<TSender, TArgs>(), null);
        return _event;
    }
}
