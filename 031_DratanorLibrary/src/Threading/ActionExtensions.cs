/*
 * Runs an action repeatedly, waiting a fixed delay before each call, until the token cancels; the
 * public method forwards to the async loop.
 */
namespace Dratanor.Library.Threading
{
    #region Usings

    using System;
    using System.Threading;
    using System.Threading.Tasks;

    #endregion

    public static class ActionExtensions
    {
        private static async Task RunPeriodicallyAsyncImpl(
            this Action action, TimeSpan period, CancellationToken cancellationToken)
        {
            // Inside an async method, this exception is stored in the returned Task rather than
            // thrown at the call.
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            while (true)
            {
                // Duration() turns a period of -5 s into 5 s; cancelling makes this delay throw,
                // ending the task as canceled.
                await Task.Delay(period.Duration(), cancellationToken).ConfigureAwait(true);

                // An exception from the action ends the loop and faults the returned task.
                action();
            }
        }

        public static Task RunPeriodicallyAsync(
            this Action action, TimeSpan period, CancellationToken cancellationToken) =>
            action.RunPeriodicallyAsyncImpl(period, cancellationToken);
    }
}
