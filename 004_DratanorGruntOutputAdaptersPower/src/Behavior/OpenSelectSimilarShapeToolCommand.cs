/*
 * A command for opening the similar-shape selection tool, and a handler that shows the tool's view
 * model in a floating window at the mouse position through the command's UI manager. The command
 * gets its document window from the ShapesCommand base.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
   /// <summary>
   /// Opens the tool for selecting similar shapes
   /// </summary>
   public class OpenSelectSimilarShapeToolCommand : ShapesCommand
   {
      /// <summary>
      /// Constructs the object
      /// </summary>
      public OpenSelectSimilarShapeToolCommand(IUIManager uiManager, IDocumentWindow documentWindow) : base(documentWindow)
      {
         UiManager = uiManager;
      }

      public IUIManager UiManager
      {
         get;
      }
   }

   class OpenSelectSimilarShapesToolCommandHandler : ICommandHandler<OpenSelectSimilarShapeToolCommand>
   {
      private const string c_identifier = "SimilarShapes";

      public void Execute(OpenSelectSimilarShapeToolCommand command)
      {
         // Read when Execute runs and captured by the delegate below, so the view model reports
         // whether the selection was a single-shape selection at that moment, not at the time the
         // content is built.
         bool canSelect = command.DocumentWindow.Selection is ISingleShapeSelection;

         var content = new UIOperationContentCreator(() =>
         {
            return new SimilarShapeSelectorVM(new SelectSimilarShapesService(command.DocumentWindow), canSelect);
         }, c_identifier);

         var floatingOp = new UIFloatingOperation(FloatingContextKind.FloatingWindow, FloatingEditorPositionContext.MousePositionInstance,PinnableState.PinnableVisible, content);

         command.UiManager.Execute(floatingOp);
      }
   }
}
