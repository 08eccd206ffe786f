namespace Dratanor.Events;

/// <summary>
/// Subscribes callbacks that are removed after their first call. The subscriptions are kept in
/// the given listener, so they live as long as that listener's owner.
/// </summary>
public sealed class EventListenerOnce
{
    private readonly Subscriptions _subscriptions;

    public EventListenerOnce(ref EventListener listener)
    {
        _subscriptions = listener.GetSubscriptions();
    }

    public IEventSubscriptionToken SubscribeStrong<TSender, TArgs>(IEvent<TSender, TArgs> eventSource,
        EventCallback<TSender, TArgs> callback) =>
        _subscriptions.Subscribe(eventSource, callback, weak: false, once: true);

    public void Unsubscribe<TSender, TArgs>(IEvent<TSender, TArgs> eventSource, EventCallback<TSender, TArgs> callback) =>
        _subscriptions.Unsubscribe(eventSource, callback);
}
