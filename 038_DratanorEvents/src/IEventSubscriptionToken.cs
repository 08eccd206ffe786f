namespace Dratanor.Events;

/// <summary>
/// Stands for one subscription; disposing it removes the callback from the event.
/// </summary>
public interface IEventSubscriptionToken : IDisposable
{
}
