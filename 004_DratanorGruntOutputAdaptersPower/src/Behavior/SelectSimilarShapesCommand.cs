/*
 * A command that bundles a document window, a UI manager and a similar-shapes service bound to
 * that window, for use as a selection provider.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Oak.Core;
using Dratanor.PowerPoint.Augmentation;
using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
   public class SelectSimilarShapesCommand : ISelectionProviderCommand
   {
      public SelectSimilarShapesCommand(IDocumentWindow documentWindow, IUIManager uiManager)
      {
         DocumentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
         UiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));

         // The service is created once per command, from the window checked just above.
         Service = new SelectSimilarShapesService(DocumentWindow);
      }
      public IDocumentWindow DocumentWindow { get; }
      public SelectSimilarShapesService Service { get; }
      public IUIManager UiManager { get; }
   }
}
