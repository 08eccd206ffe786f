using System.Reactive.Concurrency;

namespace Dratanor.Oak.Core.Threading;

/// <summary>
/// Runs work on the thread pool, away from the UI thread. Work scheduled from within scheduled work goes through this
/// scheduler again.
/// </summary>
public sealed class BackgroundScheduler : IBackgroundScheduler
{
    private readonly IScheduler _pool = TaskPoolScheduler.Default;

    public DateTimeOffset Now => _pool.Now;

    public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
        => _pool.Schedule(state, (_, s) => action(this, s));

    public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        => _pool.Schedule(state, dueTime, (_, s) => action(this, s));

    public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
        => _pool.Schedule(state, dueTime, (_, s) => action(this, s));
}
