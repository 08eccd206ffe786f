/*
 * A disposable recording accepts progress reports. A reporter exposes progress states as an
 * observable, along with an Idle or Running status that raises a change event.
 */
namespace Dratanor.Oak.Core.Behavior
{
    using Dratanor.Events;
    using System;

    public interface IProgressRecording : IDisposable
    {
        void Report(ProgressState progress);
    }

    public interface IProgressReporter
    {
        IObservable<ProgressState> ProgressChanged { get; }
        ProgressStatus Status { get; }
        IEvent<IProgressReporter, Dratanor.Library.Events.EventArguments.DataEventArgs<ProgressStatus>> StatusChanged { get; }
    }
}
