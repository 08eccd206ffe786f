using System;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.DataConnections;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// Opens the data connection manager as the other dialogs open: a dialog at the mouse that
    /// cannot be pinned, its view model built when the dialog is.
    /// </summary>
    [VisualizeProgress]
    public sealed class ShowDataConnectionManagerDialogCommandHandler : ICommandHandler<ShowDataConnectionManagerDialogCommand, ICommandContext>
    {
        private readonly IUIHandler _uiHandler;
        private readonly IViewModelFactory _viewModelFactory;

        public ShowDataConnectionManagerDialogCommandHandler(IViewModelFactory viewModelFactory, IUIHandler uiHandler)
        {
            _viewModelFactory = viewModelFactory ?? throw new ArgumentNullException(nameof(viewModelFactory));
            _uiHandler = uiHandler ?? throw new ArgumentNullException(nameof(uiHandler));
        }

        public void Execute(ShowDataConnectionManagerDialogCommand command, ICommandContext ctx)
        {
            _uiHandler.Execute(new UIFloatingOperation(FloatingContextKind.Dialog, FloatingEditorPositionContext.MousePositionInstance,
                PinnableState.NotPinnable,
                new UIOperationContentCreator(() => _viewModelFactory.Create<DataConnectionManagerVM>(), "DataConnectionManager")));
        }
    }
}
