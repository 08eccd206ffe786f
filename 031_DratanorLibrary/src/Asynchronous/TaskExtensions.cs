using System;
using System.Threading.Tasks;

namespace Dratanor.Library.Asynchronous;

/// <summary>
/// Synchronous waits that rethrow the task's own exception instead of an AggregateException.
/// </summary>
public static class TaskExtensions
{
    /// <summary>
    /// Blocks (sync-over-async) until completion, if necessary, and then returns the task's result.
    /// If the task fails (is faulted), its exception is rethrown without being wrapped in an <see cref="AggregateException"/>.
    /// </summary>
    /// <remarks>
    /// May only be used within synchronous context.
    /// </remarks>
    /// <param name="task">The task.</param>
    /// <typeparam name="TResult">The task result type.</typeparam>
    /// <returns>The result emitted by the task.</returns>
    public static TResult WaitAndUnwrapException<TResult>(this Task<TResult> task)
    {
        if (task is null)
            throw new ArgumentNullException(nameof(task));
        // GetAwaiter().GetResult() rethrows the first inner exception directly, and for a canceled
        // task throws TaskCanceledException; on a thread with a single-threaded synchronization
        // context this can deadlock if the task needs that context.
        return task.GetAwaiter().GetResult();
    }

    /// <summary>
    /// Blocks (sync-over-async) until completion, if necessary.
    /// If the task fails (is faulted), its exception is rethrown without being wrapped in an <see cref="AggregateException"/>.
    /// </summary>
    /// <remarks>
    /// May only be used within synchronous context.
    /// </remarks>
    /// <param name="task">The task.</param>
    public static void WaitAndUnwrapException(this Task task)
    {
        if (task is null)
            throw new ArgumentNullException(nameof(task));
        task.GetAwaiter().GetResult();
    }
}
