using System;
using System.Windows.Threading;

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

        void BeginInvoke(Action action);

        void BeginInvoke(Action action, DispatcherPriority priority);
    }
}
