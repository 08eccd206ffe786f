using System;
using System.Windows.Threading;

namespace Dratanor.Office
{
    public static class DispatcherGuardExtensions
    {
        /// <summary>
        /// Runs the action later on the owning thread at the given priority; a guard that is not
        /// bound to a dispatcher runs it as it runs any other action.
        /// </summary>
        public static void BeginInvoke(this IDispatcherGuard dispatcherGuard, Action action, DispatcherPriority priority)
        {
            if (dispatcherGuard is DispatcherGuard guard)
                guard.BeginInvoke(action, priority);
            else
                dispatcherGuard.BeginInvoke(action);
        }
    }
}
