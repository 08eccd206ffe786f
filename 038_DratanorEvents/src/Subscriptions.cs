namespace Dratanor.Events;

/// <summary>
/// The subscriptions a listener made. It holds their callbacks strongly, so a callback that an
/// event holds only weakly lives as long as the listener's owner.
/// </summary>
internal sealed class Subscriptions
{
    private readonly Lock _lock = new();
    private readonly List<ISubscription> _items = new();

    private interface ISubscription : IEventSubscriptionToken
    {
        bool Matches(object @event, Delegate callback);
    }

    /// <summary>
    /// A callback added with <paramref name="once"/> is removed before its first call.
    /// </summary>
    public IEventSubscriptionToken Subscribe<TSender, TArgs>(IEvent<TSender, TArgs> @event,
        EventCallback<TSender, TArgs> callback, bool weak, bool once)
    {
        var subscription = new Subscription<TSender, TArgs>(this, @event, callback, once);
        lock (_lock) _items.Add(subscription);
        @event.Add(subscription.Registered, weak);
        return subscription;
    }

    /// <summary>
    /// Undoes the last subscription of this callback to this event.
    /// </summary>
    public void Unsubscribe<TSender, TArgs>(IEvent<TSender, TArgs> @event, EventCallback<TSender, TArgs> callback)
    {
        ISubscription subscription;
        lock (_lock) subscription = _items.LastOrDefault(x => x.Matches(@event, callback));
        subscription?.Dispose();
    }

    private bool Remove(ISubscription subscription)
    {
        lock (_lock) return _items.Remove(subscription);
    }

    private sealed class Subscription<TSender, TArgs> : ISubscription
    {
        private readonly Subscriptions _owner;
        private readonly IEvent<TSender, TArgs> _event;
        private readonly EventCallback<TSender, TArgs> _callback;

        public Subscription(Subscriptions owner, IEvent<TSender, TArgs> @event, EventCallback<TSender, TArgs> callback, bool once)
        {
            _owner = owner;
            _event = @event ?? throw new ArgumentNullException(nameof(@event));
            _callback = callback ?? throw new ArgumentNullException(nameof(callback));
            Registered = once
                ? (sender, args) =>
                {
                    Dispose();
                    callback(sender, args);
                }
                : callback;
        }

        /// <summary>
        /// The callback added to the event: the subscriber's own, or the wrapper that removes it
        /// after one call.
        /// </summary>
        public EventCallback<TSender, TArgs> Registered { get; }

        public bool Matches(object @event, Delegate callback) =>
            ReferenceEquals(@event, _event) && Equals(_callback, callback);

        public void Dispose()
        {
            if (_owner.Remove(this)) _event.Remove(Registered);
        }
    }
}
