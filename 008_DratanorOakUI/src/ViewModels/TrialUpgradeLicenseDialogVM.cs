namespace Dratanor.Oak.UI.ViewModels
{
    using System;
    using Dratanor.Analytics;
    using Dratanor.Library.MVVM;
    using Dratanor.Library.Net;
    using Dratanor.Oak.Core;

    /// <summary>
    /// The licence prompt that the "need Pro licence" command handlers open in a popup window in place of the
    /// functionality they stand before (charts, visual grids, templates, data connections). The licence check
    /// stays with the callers: this dialog only tells which functionality was asked for. Its page is not in the
    /// first commit, so it holds what its openers hand it and nothing else.
    /// </summary>
    public sealed class TrialUpgradeLicenseDialogVM : ViewModelBase, IViewable
    {
        private readonly IApplicationStateManager _applicationStateManager;
        private readonly LicenseFunctionality _functionality;
        private readonly IMetricsTracker _metricsTracker;
        private readonly IUrlNavigation _urlNavigation;

        public TrialUpgradeLicenseDialogVM(IApplicationStateManager applicationStateManager, IMetricsTracker metricsTracker,
            IUrlNavigation urlNavigation, LicenseFunctionality functionality)
        {
            _applicationStateManager = applicationStateManager ?? throw new ArgumentNullException(nameof(applicationStateManager));
            _metricsTracker = metricsTracker ?? throw new ArgumentNullException(nameof(metricsTracker));
            // One opener (the visual grid prompt) accepts a null navigation, so none is required here.
            _urlNavigation = urlNavigation;
            _functionality = functionality;
        }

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
