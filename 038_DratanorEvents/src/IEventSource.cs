namespace Dratanor.Events;

/// <summary>
/// The raising side of an event, handed to helpers that raise on their owner's behalf.
/// </summary>
public interface IEventSource<in TSender, in TArgs>
{
    void Raise(TSender sender, TArgs args);
}
