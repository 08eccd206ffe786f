namespace Dratanor.Oak.UI.ViewModels
{
    using System;
    using System.Windows.Input;
    using Dratanor.Analytics;
    using Dratanor.Events;
    using Dratanor.Library.Commands;
    using Dratanor.Library.MVVM;
    using Dratanor.Library.Net;
    using Dratanor.Oak.Core;
    using Dratanor.Oak.UI.Interfaces;

    /// <summary>
    /// The licence prompt that the "need Pro licence" command handlers open in a popup window in place of the
    /// functionality they stand before (charts, visual grids, templates, data connections). The licence check
    /// stays with the callers: this dialog tells which functionality was asked for and offers to start a trial
    /// (the state machine asks the licence server for it), then closes. Its page is not in the first commit.
    /// </summary>
    public sealed class TrialUpgradeLicenseDialogVM : ViewModelBase, IViewable, ICloseRequester
    {
        private readonly IApplicationStateManager _applicationStateManager;
        private readonly LicenseFunctionality _functionality;
        private readonly IMetricsTracker _metricsTracker;
        private readonly IUrlNavigation _urlNavigation;
        private EventSource<ICloseRequester, EventArgs> _requestClose;

        public TrialUpgradeLicenseDialogVM(IApplicationStateManager applicationStateManager, IMetricsTracker metricsTracker,
            IUrlNavigation urlNavigation, LicenseFunctionality functionality)
        {
            _applicationStateManager = applicationStateManager ?? throw new ArgumentNullException(nameof(applicationStateManager));
            _metricsTracker = metricsTracker ?? throw new ArgumentNullException(nameof(metricsTracker));
            // One opener (the visual grid prompt) accepts a null navigation, so none is required here.
            _urlNavigation = urlNavigation;
            _functionality = functionality;
            StartTrial = new RelayCommand(() =>
            {
                _applicationStateManager.StartTrial();
                _requestClose.Raise(this, EventArgs.Empty);
            });
        }

        public LicenseFunctionality Functionality => _functionality;

        public IEvent<ICloseRequester, EventArgs> RequestClose => _requestClose.Get();

        public ICommand StartTrial { get; }

        /// <summary>
        /// The functionality the user asked for and the licence does not grant.
        /// </summary>
        public enum LicenseFunctionality
        {
            Chart,
            VisualGrid,
            Template,
            DataConnections,
        }
    }
}
