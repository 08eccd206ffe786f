using System;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// Opens the settings screen in a popup window at the section asked for (the licence section
    /// when none is), over the application's state: its licence and its version.
    /// </summary>
    public sealed class ShowSettingsCommandHandler : ICommandHandler<ShowSettingsCommand, ICommandContext>
    {
        private readonly IApplicationStateManager _applicationStateManager;
        private readonly IUIHandler _uiHandler;

        public ShowSettingsCommandHandler(IApplicationStateManager applicationStateManager, IUIHandler uiHandler)
        {
            _applicationStateManager = applicationStateManager ?? throw new ArgumentNullException(nameof(applicationStateManager));
            _uiHandler = uiHandler ?? throw new ArgumentNullException(nameof(uiHandler));
        }

        public void Execute(ShowSettingsCommand command, ICommandContext ctx)
        {
            _uiHandler.Execute(new PopupWindowUiOperation(
                () => new GruntSettingsVM(command.Mode ?? GruntSettingsMode.License, new LicenseVM(_applicationStateManager),
                    new DownloadCenterVM(_applicationStateManager, ctx.Commands))));
        }
    }
}
