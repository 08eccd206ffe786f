/*
 * Tracks how many other places use the same data service. Once Attach supplies a tracker, the
 * count is recomputed then and again on every project result the pipeline passes to Handle, by
 * counting usages of the tracked service's key in the latest project. The subscription starts in
 * the constructor and Dispose ends it.
 */
using System;
using System.Collections.Immutable;
using System.Windows.Input;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class DataServiceTrackerSharingVM : ViewModelBase, IDisposable, IResultHandler<ProjectResult>
    {
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly IProjectPipeline _projectPipeline;
        private int _shareCount;
        private IDataServiceTracker _tracker;

        public DataServiceTrackerSharingVM(ICommand breakLinkCommand, IProjectPipeline projectPipeline)
        {
            BreakLinkCommand = breakLinkCommand ?? throw new ArgumentNullException(nameof(breakLinkCommand));
            _projectPipeline = projectPipeline;

            // IsShared is derived from ShareCount, so it is registered to refresh whenever the
            // count changes.
            AddBinding(nameof(ShareCount), nameof(IsShared));

            _projectPipeline.Subscribe(this);
        }

        public ICommand BreakLinkCommand { get; }
        public AbstractIcons CommandIcon => AbstractIcons.Link;
        public string CommandText => "Break Link";

        public void Dispose()
        {
            if (_isDisposed.CompareExchangeTo(true) == true) return;

            _projectPipeline.Unsubscribe(this);
        }

        public bool IsShared => ShareCount >= 1;

        public void Handle(ProjectResult result)
        {
            UpdateShareCount();
        }

        public int ShareCount
        {
            get => _shareCount;
            private set => SetAndNotifyPropertyChanged(ref _shareCount, value);
        }

        private void TrackerOnUsageChanged(IDataServiceTracker sender, EventArgs args)
        {
            UpdateShareCount();
        }

        private void UpdateShareCount()
        {
            // Before Attach there is no tracker, so pipeline results are ignored.
            if (_tracker == null) return;

            // The usage count includes this one, so one is subtracted: 3 usages give ShareCount 2
            // and IsShared true, and a single usage gives 0 and IsShared false.
            ShareCount = _projectPipeline.LastResult.Project.FindDataServiceUsages(_tracker.DataService.Key).Length - 1;
        }

        internal void Attach(IDataServiceTracker tracker)
        {
            _tracker = tracker ?? throw new ArgumentNullException(nameof(tracker));
            UpdateShareCount();
        }
    }
}
