using System;
using System.Windows.Threading;

namespace Dratanor.Office
{
    /// <summary>
    /// A guard bound to one dispatcher: the wrappers it is handed to may only be used on that
    /// dispatcher's thread.
    /// </summary>
    public sealed class DispatcherGuard : IDispatcherGuard
    {
        private readonly Dispatcher _dispatcher;

        private DispatcherGuard(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
        }

        public static DispatcherGuard FromCurrentDispatcher() => new DispatcherGuard(Dispatcher.CurrentDispatcher);

        public void CheckDispatcher() => _dispatcher.VerifyAccess();

        public void BeginInvoke(Action action) => _dispatcher.BeginInvoke(action);

        public void BeginInvoke(Action action, DispatcherPriority priority) => _dispatcher.BeginInvoke(action, priority);
    }
}
