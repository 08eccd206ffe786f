using System.Threading.Tasks;

namespace Dratanor.Library.Asynchronous;

/// <summary>
/// Helpers for tasks that are started and not awaited.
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
}
