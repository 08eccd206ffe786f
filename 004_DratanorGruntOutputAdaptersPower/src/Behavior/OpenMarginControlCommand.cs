/*
 * A command that holds a UI manager and a document window, and a handler that uses them to show a
 * margin editor in a floating window. The handler wraps a factory for the editor's view model in a
 * content creator, then asks the command's own UI manager to execute a pinnable floating operation
 * placed at the mouse position.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.PowerPoint.Augmentation;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
   /// <summary>
   /// Opens the margin control
   /// </summary>
   public class OpenMarginControlCommand
   {
      /// <summary>
      /// Constructs the object
      /// </summary>
      public OpenMarginControlCommand(IUIManager uiManager, IDocumentWindow documentWindow)
      {
         UiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
         DocumentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
      }

      public IDocumentWindow DocumentWindow
      {
         get;
      }

      public IUIManager UiManager
      {
         get;
      }
   }

   class OpenMarginControlCommandHandler : ICommandHandler<OpenMarginControlCommand>
   {
      public void Execute(OpenMarginControlCommand command)
      {
         // The view model is built by this delegate, not up front; its margin service works on the
         // command's document window.
         var content = new UIOperationContentCreator(() =>
         {
            return new MarginEditorVM(new MarginEditService(command.DocumentWindow));
         }, "MarginControl");

         var floatingOp = new UIFloatingOperation(FloatingContextKind.FloatingWindow, FloatingEditorPositionContext.MousePositionInstance, PinnableState.PinnableVisible, content);

         command.UiManager.Execute(floatingOp);
      }
   }
}
