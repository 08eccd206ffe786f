/*
 * Handles ShowDataConnectionsNeedProLicensCommand by asking the UI handler to show a popup
 * containing a trial/upgrade license dialog for the data-connections feature. The constructor
 * stores the application state manager, metrics tracker and URL navigation only so that they can
 * be handed to that dialog's view model.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Library.Net;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    [TrackMetric("04e1d48e-11b7-4186-b2e1-e23d11bd8d6a")]
    public sealed class ShowDataConnectionsNeedProLicensCommandHandler : ICommandHandler<ShowDataConnectionsNeedProLicensCommand, ICommandContext>
    {
        private readonly IApplicationStateManager _applicationStateManager;
        private readonly IMetricsTracker _metricsTracker;
        private readonly IUrlNavigation _urlNavigation;
        private readonly IUIHandler _uiHandler;

        public ShowDataConnectionsNeedProLicensCommandHandler(IApplicationStateManager applicationStateManager,
            IMetricsTracker metricsTracker, IUrlNavigation urlNavigation, IUIHandler uIHandler)
        {
            // Every dependency is checked here, so a missing registration fails when the handler
            // is built rather than when the dialog opens.
            _applicationStateManager = applicationStateManager ?? throw new ArgumentNullException(nameof(applicationStateManager));
            _metricsTracker = metricsTracker ?? throw new ArgumentNullException(nameof(metricsTracker));
            _urlNavigation = urlNavigation ?? throw new ArgumentNullException(nameof(urlNavigation));
            _uiHandler = uIHandler ?? throw new ArgumentNullException(nameof(uIHandler));
        }

        public void Execute(ShowDataConnectionsNeedProLicensCommand command, ICommandContext ctx)
        {
            // The view model is passed as a lambda, so it is built only when
            // PopupWindowUiOperation invokes it. LicenseFunctionality.DataConnections is the only
            // value that separates this dialog from the other upgrade handlers.
            _uiHandler.Execute(
                new PopupWindowUiOperation(() => new TrialUpgradeLicenseDialogVM(_applicationStateManager, _metricsTracker,
                    _urlNavigation, TrialUpgradeLicenseDialogVM.LicenseFunctionality.DataConnections)));
        }
    }
}
