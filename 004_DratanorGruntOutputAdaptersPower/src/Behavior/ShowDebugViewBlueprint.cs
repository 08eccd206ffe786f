/*
 * Describes a ribbon button labelled "Open debugger" with the Debug icon. Each CreateHandler call
 * bakes a new ShowDebugViewCommand through args.Commands and returns the resulting handler.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Behavior.Commands;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
  public sealed class ShowDebugViewBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
  {
    public Library.Meta.AbstractIcons Icon => Library.Meta.AbstractIcons.Debug;

    public string Name => "Open debugger";

    public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
      => args.Commands.Bake(new ShowDebugViewCommand());
  }
}
