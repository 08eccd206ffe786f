/*
 * Accepts SetLanguageMenuCommand and does nothing. Language changes come only from
 * SetLanguageCommand, sent by the language buttons.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
   [VisualizeProgress]
   public sealed class SetLanguageMenuCommandHandler : ICommandHandler<SetLanguageMenuCommand, ICommandContext>
   {
      public void Execute(SetLanguageMenuCommand command, ICommandContext ctx)
      {
         // NOOP
      }
   }
}
