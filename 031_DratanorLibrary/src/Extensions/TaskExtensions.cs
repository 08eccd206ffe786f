namespace Dratanor.Library.Extensions;

/// <summary>
/// Blocking helpers; GetResult rethrows the task's own exception instead of wrapping it in an
/// AggregateException.
/// </summary>
public static class TaskExtensions
{
    /// <summary>
    /// Synchronously waits for the task to complete, and then unwraps any exception
    /// that occurs within it.
    /// </summary>
    /// <exception cref="ArgumentNullException"><paramref name="task"/> is null.</exception>
    /// <typeparam name="TResult">The type of the result returned by the task.</typeparam>
    /// <param name="task">The task to await.</param>
    /// <returns>The <typeparamref name="TResult"/> value returned by the task when it completed.</returns>
    public static TResult WaitAndUnwrapException<TResult>(this Task<TResult> task)
    {
        if (task == null) throw new ArgumentNullException(nameof(task));
        // Blocks the calling thread until the task finishes.
        return task.GetAwaiter().GetResult();
    }

    /// <summary>
    /// Synchronously waits for the task to complete, and then unwraps any exception
    /// that occurs within it.
    /// </summary>
    /// <exception cref="ArgumentNullException"><paramref name="task"/> is null.</exception>
    /// <param name="task">The task to await.</param>
    public static void WaitAndUnwrapException(this Task task)
    {
        if (task == null) throw new ArgumentNullException(nameof(task));
        task.GetAwaiter().GetResult();
    }
}
