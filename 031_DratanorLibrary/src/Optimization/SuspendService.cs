using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Events.EventArguments;
using System;
using System.Threading;

namespace Dratanor.Library.Optimization
{
    /// <summary>
    /// Suspensions nest. Suspended fires when the count goes from 0 to 1, and Resumed when it
    /// returns to 0. Resumed reports whether any access was refused in between.
    /// </summary>
    public sealed class SuspendService
    {
        private readonly InterlockedBoolean _isDirty = new(false);

        private EventSource<SuspendService, ResumedEventArgs> _resumed;

        private int _suspendCounter;

        private EventSource<SuspendService, EventArgs> _suspended;

        public bool IsSuspended
        {
            get { return _suspendCounter > 0; }
        }

        public IEvent<SuspendService, ResumedEventArgs> Resumed
        {
            get { return _resumed.Get(); }
        }

        public IEvent<SuspendService, EventArgs> Suspended
        {
            get { return _suspended.Get(); }
        }

        private void DecreaseCounter()
        {
            int counter = Interlocked.Decrement(ref _suspendCounter);

            // Only the release of the last outstanding suspension resumes.
            if (counter == 0)
            {
                OnResumed();
            }
        }

        private void IncreaseCounter()
        {
            int counter = Interlocked.Increment(ref _suspendCounter);

            // Only the first of several overlapping suspensions raises Suspended.
            if (counter == 1)
            {
                OnSuspended();
            }
        }

        private void OnResumed()
        {
            // Getting and clearing isDirty the IsDirty property in a single atomic step.
            // Unconditionally replace the value _isDirty with false,
            // but always store the original value of 'isDirty' as adopted by method Exchange.
            bool isDirty = _isDirty.CompareExchangeTo(false);

            _resumed.Raise(this, new ResumedEventArgs(isDirty));
        }

        private void OnSuspended()
        {
            _suspended.Raise(this, EventArgs.Empty);
        }

        public void MarkDirty()
        {
            // Unconditionally set the value _isDirty to 'true'.
            _isDirty.CompareExchangeTo(true);
        }

        public IDisposable Suspend()
        {
            IncreaseCounter();

            // Disposing the token releases this suspension; disposing it again does not decrement
            // a second time.
            return new ActionOnDisposeToken(DecreaseCounter);
        }

        /// <summary>
        /// Try to access to the resource.
        /// Returns true if the resource is accessible, false otherwise.
        /// </summary>
        public bool TryAccess()
        {
            if (!IsSuspended)
            {
                return true;
            }

            // A refused access is remembered, so the next Resumed reports dirty.
            MarkDirty();

            return false;
        }
    }
}
