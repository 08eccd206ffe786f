namespace Dratanor.Oak.Core.Behavior
{
    using Dratanor.Events;
    using Dratanor.Library.Events.EventArguments;
    using System;
    using System.Reactive.Subjects;
    using System.Threading;

    /// <summary>
    /// Records the progress of long work (data updates, exports, repurposed commands) and reports it
    /// to the progress indicator: the status is Running while any recording is open and Idle again
    /// when the last one ends; every report of an open recording is passed on.
    /// </summary>
    public sealed class ProgressHandler : IProgressRecorder, IProgressReporter
    {
        private readonly Subject<ProgressState> _progressChanged = new Subject<ProgressState>();
        private readonly EventSource<IProgressReporter, DataEventArgs<ProgressStatus>> _statusChanged = new EventSource<IProgressReporter, DataEventArgs<ProgressStatus>>();
        private int _openRecordings;

        public IObservable<ProgressState> ProgressChanged => _progressChanged;

        public ProgressStatus Status => Volatile.Read(ref _openRecordings) > 0 ? ProgressStatus.Running : ProgressStatus.Idle;

        public IEvent<IProgressReporter, DataEventArgs<ProgressStatus>> StatusChanged => _statusChanged.Get();

        public IProgressRecording Record()
        {
            if (Interlocked.Increment(ref _openRecordings) == 1)
            {
                _statusChanged.Raise(this, new DataEventArgs<ProgressStatus>(ProgressStatus.Running));
            }

            return new Recording(this);
        }

        private void End()
        {
            if (Interlocked.Decrement(ref _openRecordings) == 0)
            {
                _statusChanged.Raise(this, new DataEventArgs<ProgressStatus>(ProgressStatus.Idle));
            }
        }

        /// <summary>
        /// Ends once, at its first Dispose; reports after that are dropped.
        /// </summary>
        private sealed class Recording : IProgressRecording
        {
            private ProgressHandler _handler;

            public Recording(ProgressHandler handler)
            {
                _handler = handler;
            }

            public void Report(ProgressState progress)
            {
                Volatile.Read(ref _handler)?._progressChanged.OnNext(progress);
            }

            public void Dispose()
            {
                Interlocked.Exchange(ref _handler, null)?.End();
            }
        }
    }
}
