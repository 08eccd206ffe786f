/*
 * Creates an observable timer from a due time and a period, emitting long values.
 */
namespace Dratanor.Oak.Core.Services;

public interface ITimerFactory
{
    IObservable<long> CreateTimer(TimeSpan dueTime, TimeSpan period);
}
