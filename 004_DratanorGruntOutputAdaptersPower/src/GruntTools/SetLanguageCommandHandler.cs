/*
 * Sets the command's language on the presentation of the document window inside a history step.
 * Any failure is turned into a UserViewableException shown to the user.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.PowerPoint.Augmentation;
using System;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
   [VisualizeProgress]
   [TrackMetric("f98549f8-abef-4947-ba74-e75ed9c3b8f1")]
   public sealed class SetLanguageCommandHandler : ICommandHandler<SetLanguageCommand, ICommandContext>
   {
      private readonly IDocumentWindow _documentWindow;
      
      public SetLanguageCommandHandler(IDocumentWindow documentWindow)
      {
         _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
      }

      public void Execute(SetLanguageCommand command, ICommandContext ctx)
      {
         var presentation = _documentWindow.Presentation;
         var language = command.Language;
         
         // This is called before SetLanguage, so the history step exists before the presentation
         // changes.
         ctx.EnsureHistoryStep();
         try
         {
            presentation.SetLanguage(language);
         }
         catch (Exception ex)
         {
            const string message = "Grunt was unable to update the language on some of your shapes. Please try again.";
            var errorId = Guid.Parse("{f78c7bbc-d1cf-4250-891a-72f21eac2db0}");
            throw new UserViewableException(errorId, message, "Grunt could not set the language for some of your objects", true, ex);
         }
      }
   }
}
