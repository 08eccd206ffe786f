/*
 * Opens the data-connections dialog. The command carries no data. Its handler builds a dialog-kind
 * floating operation placed by the mouse position instance, whose content creator asks the
 * view-model factory for a DataConnectionsVM only when the UI handler invokes it, and then hands
 * the operation to the UI handler.
 */
using System;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Analytics;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Oak.UI.ViewModels.DataHandling;

namespace Dratanor.Oak.UI.Behavior.Commands
{
  public sealed class ShowDataConnectionsDialogCommand
  {
    #region Constructors
    public ShowDataConnectionsDialogCommand() { }
    #endregion
  }

  [TrackMetric("54016eaf-868b-4328-a9b9-d317107bd0d7")]
  [VisualizeProgress]
  public sealed class ShowDataConnectionsDialogCommandHandler : ICommandHandler<ShowDataConnectionsDialogCommand, ICommandContext>
  {
    #region Constructors
    /// <summary>
    /// Only the UI handler is null-checked; the factory is stored as given and is first used inside
    /// the content creator.
    /// </summary>
    public ShowDataConnectionsDialogCommandHandler(IViewModelFactory viewModelFactory, IUIHandler uIHandler)
    {
      _viewModelFactory = viewModelFactory;

      _uiHandler = uIHandler ??
        throw new ArgumentNullException(nameof(uIHandler));
    }
    #endregion

    #region Methods
    public void Execute(ShowDataConnectionsDialogCommand command, ICommandContext ctx)
    {
      var op = new UIFloatingOperation(FloatingContextKind.Dialog,
        FloatingEditorPositionContext.MousePositionInstance,
        PinnableState.NotPinnable,
        new UIOperationContentCreator(
          () => _viewModelFactory.Create<DataConnectionsVM>(),
         "DataConnections")
      );

      _uiHandler.Execute(op);
    }
    #endregion

    #region Fields
    private readonly IUIHandler _uiHandler;
    private readonly IViewModelFactory _viewModelFactory;
    #endregion
  }
}
