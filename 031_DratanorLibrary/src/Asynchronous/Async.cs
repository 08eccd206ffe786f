using System.Threading.Tasks;

namespace Dratanor.Library.Asynchronous;

/// <summary>
/// Helpers for tasks that are started and not awaited, or awaited from synchronous code.
/// </summary>
public static class Async
{
    /// <summary>
    /// Lets the task run on without awaiting it; its fault is observed, so it is not rethrown as an unobserved exception.
    /// </summary>
    /// <param name="task">The task.</param>
    public static void Forget(this Task task)
    {
        task.ContinueWith(t => _ = t.Exception, TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
    }

    /// <summary>
    /// Runs the task on the thread pool and waits for its result, so a synchronous caller (a command handler on the
    /// UI thread) does not deadlock on its own synchronisation context.
    /// </summary>
    public static T RunTaskInBackground<T>(Func<Task<T>> task)
    {
        return Task.Run(task).GetAwaiter().GetResult();
    }
}
