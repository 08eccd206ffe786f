/*
 * Event arguments carrying one value of any type; null is accepted unchecked.
 */
namespace Dratanor.Library.Events.EventArguments;

public class DataEventArgs<TData>(TData value) : EventArgs
{
    public TData Value { get; } = value;
}
