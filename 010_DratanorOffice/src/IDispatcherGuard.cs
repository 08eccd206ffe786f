using System;

namespace Dratanor.Office
{
    /// <summary>
    /// Keeps calls into the host on the thread that owns its objects.
    /// </summary>
    public interface IDispatcherGuard
    {
        /// <summary>
        /// Throws when called from any thread but the owning one.
        /// </summary>
        void CheckDispatcher();

        /// <summary>
        /// Runs the action later on the owning thread.
        /// </summary>
        void BeginInvoke(Action action);
    }
}
