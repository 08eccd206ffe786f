using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace Dratanor.Library.Extensions;

public static class ObservableExtensions
{
    /// <summary>
    /// Passes each value on, holding back by <paramref name="delay"/> those that match
    /// <paramref name="predicate"/>; a value that comes while one is held back replaces it, so a
    /// held value that is soon contradicted is never seen.
    /// </summary>
    public static IObservable<T> DelayWhen<T>(this IObservable<T> source, TimeSpan delay, Func<T, bool> predicate, IScheduler scheduler) =>
        source.Select(x => predicate(x) ? Observable.Return(x).Delay(delay, scheduler) : Observable.Return(x)).Switch();
}
