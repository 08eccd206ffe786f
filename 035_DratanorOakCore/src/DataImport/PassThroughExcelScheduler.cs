/*
 * Scheduler that runs work directly instead of placing it on a separate thread or timer. The
 * InvokeAsync overloads wait briefly before calling the delegate. The Schedule overloads call the
 * action at once on the caller's thread, and Dispose does nothing.
 */
using System.Reactive;
using System.Reactive.Concurrency;
using System.Threading.Tasks;

namespace Dratanor.Oak.Core.DataImport;

public class PassThroughExcelScheduler : IExcelScheduler
{
    public DateTimeOffset Now => DateTimeOffset.Now;

    public void Dispose()
    {
    }

    /// <summary>
    /// The delegate runs after a fixed 30 ms delay, on whatever context the await resumes on. The
    /// options argument is not used.
    /// </summary>
    public async Task InvokeAsync(Action action, TaskCreationOptions options = TaskCreationOptions.None)
    {
        await Task.Delay(30);

        action.Invoke();
    }

    public async Task<TResult> InvokeAsync<TResult>(Func<TResult> func, TaskCreationOptions options = TaskCreationOptions.None)
    {
        await Task.Delay(30);

        return func.Invoke();
    }

    /// <summary>
    /// dueTime is not used, so delayed work runs immediately and synchronously.
    /// </summary>
    public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
    {
        return action(this, state);
    }

    public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
    {
        return action(this, state);
    }

    public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
    {
        return action(this, state);
    }
}
