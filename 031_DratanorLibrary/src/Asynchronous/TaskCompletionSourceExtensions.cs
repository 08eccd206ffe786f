using System;
using System.Threading.Tasks;

namespace Dratanor.Library.Asynchronous;

/// <summary>
/// Transfers the outcome of a task that has already finished into a TaskCompletionSource, keeping
/// fault, cancellation and result apart so nothing is lost or double-wrapped.
/// </summary>
public static class TaskCompletionSourceExtensions
{
    /// <summary>
    /// Tries to complete the task using result of the provided task (if successful) or
    /// the exception thrown by it (if faulted).
    /// </summary>
    /// <typeparam name="TResult">The result type of the target task completion source.</typeparam>
    /// <typeparam name="TSourceResult">The result type of the source task, which must be compatible with the target task completion source.</typeparam>
    /// <param name="this">The task completion source, since this method is a C# extension method.</param>
    /// <param name="task">The task holding your result.</param>
    /// <returns>True if the task completion source was completed, or false if it was
    /// already completed when you called this method.</returns>
    /// <remarks>
    /// <para>
    /// This method is very handy when dealing with applications designed in a way
    /// where each method is expected to return a <c>Task&lt;TResult&gt;</c>.
    /// </para>
    /// <para>
    /// When you're consuming an API that returns a <c>Task&lt;TSourceResult&gt;</c>,
    /// you end up as having to do one of two things if you need a <c>Task&lt;TResult&gt;</c>:
    /// either a) <c>await</c> (preferred) TaskAwaiter.GetResult blocks, TaskAwaiter.OnCompleted returns on same OS-thread
    /// or b) call <see cref="Task{TResult}.ContinueWith{TNewResult}(Func{Task{TResult}, TNewResult})"/> which creates a continuation on the original task
    /// to execute some code that will complete this <see cref="TaskCompletionSource{TResult}"/>.
    /// </para>
    /// <para>
    /// Finally, some care is necessary to ensure that errors and cancellations are
    /// not lost.
    /// </para>
    /// <para>
    /// This helper method handles the transfer of any exception or cancellation
    /// from the task to the task completion source, and does so in a way that
    /// prevents awaiting code from having to need to unpack an <see cref="AggregateException"/>.
    /// </para>
    /// </remarks>
    public static bool TryCompleteFromCompletedTask<TResult, TSourceResult>(this TaskCompletionSource<TResult> @this, Task<TSourceResult> task)
        where TSourceResult : TResult
    {
        // Both null checks run before any state is read, so a null argument never leaves the
        // completion source half-completed.
        if (@this is null)
            throw new ArgumentNullException(nameof(@this));
        if (task is null)
            throw new ArgumentNullException(nameof(task));

        // Faulted is checked before canceled and result: reading Result on a faulted task would
        // throw an AggregateException instead of passing the inner exceptions through.
        if (task.IsFaulted)
            return @this.TrySetException(task.Exception!.InnerExceptions);
        
        // A canceled task has no exception in task.Exception, so the token can only be recovered
        // by observing the task and catching the OperationCanceledException it rethrows.
        if (task.IsCanceled)
        {
            // Observe the cancelled task, unwrapping any aggregate exceptions.
            // We catch the inner OperationCanceledException and cancel this task
            // with its token.
            try
            {
                #pragma warning disable AL0002
                task.WaitAndUnwrapException();
                #pragma warning restore AL0002           
            }
            catch (OperationCanceledException exception)
            {
                // Cancel the task with the same cancellation token.
                var cancellationToken = exception.CancellationToken;
                
                // A token that was never cancelled, such as default, is not passed on, so the
                // target becomes canceled without carrying a misleading token.
                if (cancellationToken.IsCancellationRequested)
                    return @this.TrySetCanceled(cancellationToken);
                
                return @this.TrySetCanceled();
            }
        }

        // Reached only when the task succeeded, so Result does not block; if the task is still
        // running it would block instead, which is why callers must pass a completed task.
        return @this.TrySetResult(task.Result);
    }

    /// <summary>
    /// Tries to complete the task using the result of a nullary function (if the provided task
    /// is successful), or the exception thrown by the task (if faulted), or the cancellation
    /// of the task (if cancelled).
    /// </summary>
    /// <param name="this">The task completion source, since this method is a C# extension method.</param>
    /// <param name="task">The task that has completed.</param>
    /// <param name="resultFunc">The nullary function that gets called to produce the result
    /// if the source task has completed successfully.</param>
    /// <typeparam name="TResult">The result type of the target task completion source.</typeparam>
    /// <returns>True if the task completion source was completed, or false if it was
    /// already completed when you called this method.</returns>
    /// <remarks>
    /// <para>
    /// This method is very handy when the source is a plain <see cref="Task"/> without a result,
    /// while the target <see cref="TaskCompletionSource{TResult}"/> needs a value of your own choice.
    /// </para>
    /// <para>
    /// Errors and cancellations of the source task are transferred to the task completion source
    /// without having to unpack an <see cref="AggregateException"/>.
    /// </para>
    /// </remarks>
    public static bool TryCompleteFromCompletedTask<TResult>(this TaskCompletionSource<TResult> @this, Task task, Func<TResult> resultFunc)
    {
        if (@this is null)
            throw new ArgumentNullException(nameof(@this));
        if (task is null)
            throw new ArgumentNullException(nameof(task));
        if (resultFunc is null)
            throw new ArgumentNullException(nameof(resultFunc));

        // Same order as the generic overload: fault first, then cancellation, then success.
        if (task.IsFaulted)
            return @this.TrySetException(task.Exception!.InnerExceptions);
        
        if (task.IsCanceled)
        {
            // Observe the cancelled task, unwrapping any aggregate exceptions.
            // We catch the inner OperationCanceledException and cancel this task
            // with its token.
            try
            {
                #pragma warning disable AL0002
                task.WaitAndUnwrapException();
                #pragma warning restore AL0002           
            }
            catch (OperationCanceledException exception)
            {
                // Cancel the task with the same cancellation token.
                var cancellationToken = exception.CancellationToken;
                
                if (cancellationToken.IsCancellationRequested)
                    return @this.TrySetCanceled(cancellationToken);
                
                return @this.TrySetCanceled();
            }
        }

        // resultFunc runs only on success, and if it throws, the exception escapes to the caller
        // and the completion source stays uncompleted.
        return @this.TrySetResult(resultFunc());
    }
}
