namespace Dratanor.Events;

/// <summary>
/// Holds a callback strongly or through a weak reference.
/// </summary>
internal sealed class CallbackReference<TSender, TArgs>
{
    private readonly EventCallback<TSender, TArgs> _strong;
    private readonly WeakReference<EventCallback<TSender, TArgs>> _weak;

    public CallbackReference(EventCallback<TSender, TArgs> callback, bool weak)
    {
        if (callback == null) throw new ArgumentNullException(nameof(callback));
        if (weak) _weak = new WeakReference<EventCallback<TSender, TArgs>>(callback);
        else _strong = callback;
    }

    /// <summary>
    /// The callback, or null once a weakly held one has been collected.
    /// </summary>
    public EventCallback<TSender, TArgs> Target =>
        _strong ?? (_weak.TryGetTarget(out var callback) ? callback : null);

    public bool Holds(EventCallback<TSender, TArgs> callback) => Equals(Target, callback);
}
