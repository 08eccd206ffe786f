/*
 * Describes the "Send a frown" ribbon button with the Frowny icon. CreateHandler bakes a new
 * StartFeedbackFrownyCommand, a member-less type declared alongside it, into a handler.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
  public class StartFeedbackFrownyBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
  {
    public Library.Meta.AbstractIcons Icon => Library.Meta.AbstractIcons.Frowny;

    public string Name => "Send a frown";

    public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
      => args.Commands.Bake(new StartFeedbackFrownyCommand());
  }

  public class StartFeedbackFrownyCommand
  {
  }
}
