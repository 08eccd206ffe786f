/*
 * Central source of PowerPoint ribbon commands. It hands out immutable sets of button,
 * toggle-button and repurposed-command handler factories, plus the cancellation object for
 * repurposed commands.
 */
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
   public interface IPowerPointCommandHub
   {
      IRepurposedCommandCancellation CommandCancellation { get; }

      ImmutableArray<IRibbonButtonFactory> GetPowerPointButtonFactories();

      ImmutableArray<IRibbonToggleButtonFactory> GetPowerPointToggleButtonFactories();

      ImmutableArray<IPowerPointRepurposedCommandHandlerFactory> GetRepurposedCommands();
   }
}
