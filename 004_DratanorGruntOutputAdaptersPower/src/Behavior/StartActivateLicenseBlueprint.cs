/*
 * Describes the ribbon button labelled "Settings", with the Setting icon and keytip "GS".
 * CreateHandler bakes a StartActivateLicenseCommand into a handler.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
  public class StartActivateLicenseBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonKeytipProvider
  {
    public Library.Meta.AbstractIcons Icon => Library.Meta.AbstractIcons.Setting;

    public string Keytip => "GS";

    public string Name => "Settings";

    /// <summary>
    /// Passes isInvokedFromStartScreen as false, so the command knows it was not started from the
    /// start screen.
    /// </summary>
    public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
      => args.Commands.Bake(new StartActivateLicenseCommand(isInvokedFromStartScreen: false));
  }
}
