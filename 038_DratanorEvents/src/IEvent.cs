namespace Dratanor.Events;

/// <summary>
/// An event that callbacks can be added to and removed from; its owner raises it. Subscribers
/// normally go through an <see cref="EventListener"/>, which keeps weakly added callbacks alive.
/// </summary>
public interface IEvent<out TSender, out TArgs>
{
    /// <summary>
    /// Adds the callback; a weak one is held only through a weak reference and is dropped once
    /// collected.
    /// </summary>
    void Add(EventCallback<TSender, TArgs> callback, bool weak);

    /// <summary>
    /// Removes the last added callback equal to the given one; nothing happens if there is none.
    /// </summary>
    void Remove(EventCallback<TSender, TArgs> callback);
}
