/*
 * Wraps a single command-handler blueprint as event data; the constructor throws on null, so any
 * handler reading Blueprint always gets a non-null value.
 */
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.EventArguments
{
  public class PowerPointCommandHandlerBlueprintEventArgs : EventArgs
  {
    public PowerPointCommandHandlerBlueprintEventArgs(IPowerPointCommandHandlerBlueprint blueprint)
    {
      Blueprint = blueprint ?? throw new ArgumentNullException(nameof(blueprint));
    }

    public IPowerPointCommandHandlerBlueprint Blueprint { get; }
  }
}
