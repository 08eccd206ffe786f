namespace Dratanor.Events;

/// <summary>
/// The field a subscriber keeps for its subscriptions. A weak subscription lets the subscriber be
/// collected while the event's owner lives on; a strong one is held by the event as well. A default
/// field starts its store on first use; <c>new EventListener()</c> starts it at once, so a readonly
/// field works too.
/// </summary>
public struct EventListener
{
    private Subscriptions _subscriptions;

    public EventListener()
    {
        _subscriptions = new Subscriptions();
    }

    public IEventSubscriptionToken SubscribeWeak<TSender, TArgs>(IEvent<TSender, TArgs> eventSource,
        EventCallback<TSender, TArgs> callback) =>
        GetSubscriptions().Subscribe(eventSource, callback, weak: true, once: false);

    public IEventSubscriptionToken SubscribeStrong<TSender, TArgs>(IEvent<TSender, TArgs> eventSource,
        EventCallback<TSender, TArgs> callback) =>
        GetSubscriptions().Subscribe(eventSource, callback, weak: false, once: false);

    public void Unsubscribe<TSender, TArgs>(IEvent<TSender, TArgs> eventSource, EventCallback<TSender, TArgs> callback) =>
        Volatile.Read(ref _subscriptions)?.Unsubscribe(eventSource, callback);

    internal Subscriptions GetSubscriptions()
    {
        if (Volatile.Read(ref _subscriptions) == null) Interlocked.CompareExchange(ref _subscriptions, new Subscriptions(), null);
        return _subscriptions;
    }
}
