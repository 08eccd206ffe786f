/*
 * Raise invokes a handler only when it is not null. Because extension calls are static calls,
 * raising an event that has no subscribers does nothing instead of throwing.
 */
namespace Dratanor.Library.Events;

public static class EventExtensions
{
    public static void Raise(this EventHandler handler, object sender, EventArgs args)
    {
        handler?.Invoke(sender, args);
    }

    public static void Raise<T>(this EventHandler<T> handler, object sender, T args) where T : EventArgs
    {
        handler?.Invoke(sender, args);
    }
}
