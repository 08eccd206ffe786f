/*
 * Describes the "Report bug" ribbon button with the ReportBug icon. CreateHandler bakes a new
 * StartReportBugCommand, a member-less type declared alongside it, into a handler.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
  public class StartReportBugBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
  {
    public Library.Meta.AbstractIcons Icon => Library.Meta.AbstractIcons.ReportBug;

    public string Name => "Report bug";

    public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
      => args.Commands.Bake(new StartReportBugCommand());
  }

  public class StartReportBugCommand
  {
  }
}
