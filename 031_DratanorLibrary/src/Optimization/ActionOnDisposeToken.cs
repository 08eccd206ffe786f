/*
 * Runs a supplied action on first disposal, so a using block can undo a step such as a
 * SuspendService suspension.
 */
using System;

namespace Dratanor.Library.Optimization
{
    public sealed class ActionOnDisposeToken : IDisposable
    {
        private readonly Action _action;
        private bool _hasBeenDisposed;

        public ActionOnDisposeToken(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            _action = action;
        }

        private void Dispose(bool disposing)
        {
            if (_hasBeenDisposed)
            {
                return;
            }

            // The flag is set only after the action returns, so if the action throws, a later
            // Dispose runs it again.
            _action();

            _hasBeenDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
