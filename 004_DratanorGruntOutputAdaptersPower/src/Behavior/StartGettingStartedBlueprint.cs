/*
 * Describes the "Academy" ribbon button, with the GetStarted icon and keytip GA. CreateHandler
 * bakes a new OpenGruntAcademyCommand into a handler through args.Commands.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
  public sealed class StartGettingStartedBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonKeytipProvider
  {
    public Library.Meta.AbstractIcons Icon => Library.Meta.AbstractIcons.GetStarted;

    public string Keytip => "GA";

    public string Name => "Academy";

    public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
      => args.Commands.Bake(new OpenGruntAcademyCommand());
  }
}
