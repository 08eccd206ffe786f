/*
 * Accepts MarginMenuCommand and does nothing, so clicking the Shape Margins menu button itself
 * runs no action.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
   [VisualizeProgress]
   public sealed class MarginMenuCommandHandler : ICommandHandler<MarginMenuCommand, ICommandContext>
   {
      public void Execute(MarginMenuCommand command, ICommandContext ctx)
      {
         // NOOP
      }
   }
}
