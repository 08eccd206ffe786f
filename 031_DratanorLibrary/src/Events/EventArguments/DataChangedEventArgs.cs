/*
 * Event arguments holding old and new values; the constructor takes the old value first.
 */
namespace Dratanor.Library.Events.EventArguments;

public class DataChangedEventArgs<TData>(TData oldValue, TData newValue) : EventArgs
{
    public TData NewValue { get; } = newValue;
    public TData OldValue { get; } = oldValue;
}
