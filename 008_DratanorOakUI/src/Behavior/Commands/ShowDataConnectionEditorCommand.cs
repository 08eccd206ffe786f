/*
 * Opens a floating data-connection editor for one page object. The command carries the object's
 * key and a position context. The handler builds a trigger that combines deselection and removal
 * of that object, wraps a PageObjectDataVM factory into a non-pinnable floating operation, and
 * passes that operation to the UI handler. The view model is built only when the UI handler
 * invokes the content creator, and it receives the trigger, the injected services and the
 * context's command dispatcher.
 */
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;
using System;
using Dratanor.Data.Excel.Services;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Storage;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.UI.Behavior.Commands
{
  public sealed class ShowDataConnectionEditorCommand
  {
    #region Constructors
    /// <summary>
    /// PageObjectKey is stored without a null check, while a null position context throws
    /// ArgumentNullException as soon as the command is created.
    /// </summary>
    public ShowDataConnectionEditorCommand(PageObjectKey pageObjectKey, FloatingEditorPositionContext positionContext)
    {
      PageObjectKey = pageObjectKey;

      PositionContext = positionContext ??
        throw new ArgumentNullException(nameof(positionContext));
    }
    #endregion

    #region Properties
    public PageObjectKey PageObjectKey { get; }
    public FloatingEditorPositionContext PositionContext { get; }
    #endregion
  }

  [TrackMetric("a221a49d-87df-4cdc-b8e0-9bdc608dfe48")]
  [VisualizeProgress]
  public sealed class ShowDataConnectionEditorCommandHandler : ICommandHandler<ShowDataConnectionEditorCommand, ICommandContext>
  {
    #region Constructors
    /// <summary>
    /// Every dependency is null-checked here, so Execute and the deferred view-model factory can
    /// use the fields without further checks.
    /// </summary>
    public ShowDataConnectionEditorCommandHandler(IFileService fileService, IExcelService excelService, IConfiguration configuration, IProjectLocationResolver projectLocationResolver, ISelectionPipeline selectionPipeline, IProjectPipeline projectPipeline, IUIHandler uIHandler, IWindow window)
    {
      _fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
      _excelService = excelService ?? throw new ArgumentNullException(nameof(excelService));
      _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration)); 
      _projectLocationResolver = projectLocationResolver ?? throw new ArgumentNullException(nameof(projectLocationResolver)); 
      _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
      _projectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));
      _uiHandler = uIHandler ?? throw new ArgumentNullException(nameof(uIHandler));
      _window = window ?? throw new ArgumentNullException(nameof(window));
    }
    #endregion

    #region Methods
    public void Execute(ShowDataConnectionEditorCommand command, ICommandContext ctx)
    {
      PageObjectKey pageObjectKey = command.PageObjectKey;

      // The composite groups two conditions for the same key: the object being deselected in the
      // selection pipeline and the object being removed from the project pipeline. One trigger is
      // created per Execute call and handed to the view model built below.
      CompositeEnvironmentTrigger trigger = new CompositeEnvironmentTrigger(
        new PageObjectDeselectedEnvironmentTrigger(pageObjectKey, _selectionPipeline),
        new PageObjectRemovedEnvironmentTrigger(_projectPipeline, pageObjectKey)
      );

      // The lambda captures pageObjectKey, ctx and trigger, so the view model is later built from
      // this call's values. The identifier is the key's string form plus "-DataConnection", so a
      // key that formats as K1 gives K1-DataConnection.
      var op = new UIFloatingOperation(FloatingContextKind.Folloper,
        command.PositionContext,
        PinnableState.NotPinnable,
        new UIOperationContentCreator(
          () => new PageObjectDataVM(pageObjectKey, 
            _window, 
            _excelService, 
            ctx.Commands, 
            _projectPipeline, 
            _projectLocationResolver,
            trigger,
            _fileService,
            _configuration),
          pageObjectKey + "-DataConnection")
      );

      // Execute returns nothing; showing the editor is left to the UI handler.
      _uiHandler.Execute(op);
    }
    #endregion

    #region Fields
    private readonly IConfiguration _configuration;
    private readonly IExcelService _excelService;
    private readonly IFileService _fileService;
    private readonly IProjectLocationResolver _projectLocationResolver;
    private readonly IProjectPipeline _projectPipeline;
    private readonly ISelectionPipeline _selectionPipeline;
    private readonly IUIHandler _uiHandler;
    private readonly IWindow _window;
    #endregion
  }
}
