namespace Dratanor.Events.Arguments;

/// <summary>
/// The event arguments carrying one value, under the name the event callers import; it is the
/// library's <see cref="Library.Events.EventArguments.DataEventArgs{TData}"/>.
/// </summary>
public class DataEventArgs<TData>(TData value) : Library.Events.EventArguments.DataEventArgs<TData>(value);
