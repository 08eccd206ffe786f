using System;
using System.Windows.Threading;

namespace Dratanor.Library.Threading
{
    /// <summary>
    /// Provides extension methods for working with the <see cref="Dispatcher"/> class.
    /// </summary>
    public static class DispatcherExtensions
    {
        /// <summary>
        /// A null dispatcher throws InvalidOperationException rather than ArgumentNullException.
        /// </summary>
        private static void CheckDispatcher(this Dispatcher dispatcher)
        {
            if (dispatcher == null)
            {
                throw new InvalidOperationException("The dispatcher is not initialized.");
            }
        }

        /// <summary>
        /// Executes the specified action on the UI thread. This method checks if the dispatcher has access and
        /// performs the action accordingly, either through synchronous invocation or asynchronous BeginInvoke.
        /// </summary>
        /// <param name="dispatcher">
        /// The dispatcher on which the action should be executed.
        /// </param>
        /// <param name="action">The action to execute.</param>
        public static void CheckBeginInvoke(this Dispatcher dispatcher, Action action)
        {
            // A null action is a no-op and is checked before the dispatcher, so a null dispatcher
            // with a null action does not throw.
            if (action == null)
            {
                return;
            }

            CheckDispatcher(dispatcher);

            // On the dispatcher's thread the action runs inline, so its effects are visible on
            // return. From other threads it is queued, the call returns at once, and exceptions
            // surface on the dispatcher thread.
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// This code ensures that the specified action is always executed on the UI thread,
        /// even if the calling thread is a background thread.
        /// </summary>
        /// <param name="dispatcher">
        /// The dispatcher on which the action should be executed.
        /// </param>
        /// <param name="action">The action to execute.</param>
        public static void CheckInvoke(this Dispatcher dispatcher, Action action)
        {
            if (action == null)
            {
                return;
            }

            CheckDispatcher(dispatcher);

            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                // Blocks the calling thread until the action has run on the dispatcher thread.
                dispatcher.Invoke(action);
            }
        }
    }
}
