/*
 * Handles StartInsertTemplateNeedProLicenseCommand by asking the UI handler to show a popup
 * containing a trial/upgrade license dialog for templates. The constructor stores the application
 * state manager, metrics tracker and URL navigation only so that they can be handed to that
 * dialog's view model.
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
    [TrackMetric("f95f1c47-12dd-44e8-b77b-f79874b04053")]
    public class StartInsertTemplateNeedProLicenseCommandHandler : ICommandHandler<StartInsertTemplateNeedProLicenseCommand, ICommandContext>
    {
        private readonly IApplicationStateManager _applicationStateManager;
        private readonly IMetricsTracker _metricsTracker;
        private readonly IUrlNavigation _urlNavigation;
        private readonly IUIHandler _uiHandler;

        public StartInsertTemplateNeedProLicenseCommandHandler(IApplicationStateManager applicationStateManager,
            IMetricsTracker metricsTracker, IUrlNavigation urlNavigation, IUIHandler uIHandler)
        {
            // All four dependencies are mandatory; a null one throws at construction.
            _applicationStateManager = applicationStateManager ?? throw new ArgumentNullException(nameof(applicationStateManager));
            _metricsTracker = metricsTracker ?? throw new ArgumentNullException(nameof(metricsTracker));
            _urlNavigation = urlNavigation ?? throw new ArgumentNullException(nameof(urlNavigation));
            _uiHandler = uIHandler ?? throw new ArgumentNullException(nameof(uIHandler));
        }

        public void Execute(StartInsertTemplateNeedProLicenseCommand command, ICommandContext ctx)
        {
            // The view model is created inside the lambda, so nothing is allocated until the popup
            // operation calls it. LicenseFunctionality.Template selects the feature the dialog is
            // about.
            _uiHandler.Execute(
                new PopupWindowUiOperation(() => new TrialUpgradeLicenseDialogVM(_applicationStateManager, _metricsTracker,
                    _urlNavigation, TrialUpgradeLicenseDialogVM.LicenseFunctionality.Template)));
        }
    }
}
