/*
 * Defines the blueprint contracts, all of them stateful command handler factories: named
 * blueprints add a label, and toggle blueprints add a current on/off state.
 */
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
  public interface IPowerPointCommandHandlerBlueprint : IStatefulCommandHandlerFactory
  {
    string Name { get; }
  }
  
  public interface IPowerPointToggleCommandHandlerBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory
  {
    bool IsSet { get; }
  }
}

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing
{
  /// <summary>
  /// Repurposed blueprints are keyed by an Office command ID instead of a display name.
  /// </summary>
  public interface IPowerPointRepurposedCommandHandlerBlueprint : IStatefulCommandHandlerFactory
  {
    Office.Primitives.RepurposedCommandID RepurposedCommandId { get; }
  }
}
