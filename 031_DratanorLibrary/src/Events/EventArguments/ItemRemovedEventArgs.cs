/*
 * Event arguments for a removed item; a null item throws ArgumentNullException on construction.
 */
namespace Dratanor.Library.Events.EventArguments;

public class ItemRemovedEventArgs<T>(T item) : EventArgs where T : class
{
    public T Item { get; } = item ?? throw new ArgumentNullException(nameof(item));
}
