/*
 * Handles StartCreateEmptyTableNeedProLicenseCommand by asking the UI handler to show a popup
 * containing a trial/upgrade license dialog. The dialog is keyed to the visual-grid feature. The
 * handler's stored services are used only to build that dialog's view model.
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
    [TrackMetric("7224bbe8-198b-4f1a-b959-0a43256884bd")]
    public class StartCreateEmptyTableNeedProLicenseCommandHandler : ICommandHandler<StartCreateEmptyTableNeedProLicenseCommand, ICommandContext>
    {
        private readonly IApplicationStateManager _applicationStateManager;
        private readonly IMetricsTracker _metricsTracker;
        private readonly IUrlNavigation _urlNavigation;
        private readonly IUIHandler _uiHandler;

        public StartCreateEmptyTableNeedProLicenseCommandHandler(IApplicationStateManager applicationStateManager,
            IMetricsTracker metricsTracker, IUrlNavigation urlNavigation, IUIHandler uIHandler)
        {
            // The application state manager, metrics tracker and UI handler each throw
            // ArgumentNullException when null, whereas urlNavigation is stored as given.
            _applicationStateManager = applicationStateManager ?? throw new ArgumentNullException(nameof(applicationStateManager));
            _metricsTracker = metricsTracker ?? throw new ArgumentNullException(nameof(metricsTracker));
            _urlNavigation = urlNavigation;
            _uiHandler = uIHandler ?? throw new ArgumentNullException(nameof(uIHandler));
        }

        public void Execute(StartCreateEmptyTableNeedProLicenseCommand command, ICommandContext ctx)
        {
            // LicenseFunctionality.VisualGrid is the feature value for this handler. The view
            // model is built only when the popup operation invokes the lambda.
            _uiHandler.Execute(
                new PopupWindowUiOperation(() => new TrialUpgradeLicenseDialogVM(_applicationStateManager, _metricsTracker,
                    _urlNavigation, TrialUpgradeLicenseDialogVM.LicenseFunctionality.VisualGrid)));
        }
    }
}
