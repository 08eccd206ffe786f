/*
 * Describes the "Send" ribbon button, with the SendToMail icon and keytip SM. CreateHandler bakes
 * a StartExportDialogCommand set to email the selected slides in PowerPoint format, with
 * BakeSettings.NoChange.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
  public sealed class StartExportMailDialogBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonKeytipProvider
  {
    /// <summary>
    /// Stored once at construction rather than computed on each read. CreateHandler passes it as
    /// the dialog command's first argument.
    /// </summary>
    public string Name { get; } = "Send";

    public Library.Meta.AbstractIcons Icon => Library.Meta.AbstractIcons.SendToMail;

    public string Keytip => "SM";

    public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
      => args.Commands.Bake(new StartExportDialogCommand(Name, ExportType.Email, ExportMode.SelectedSlides, ExportFormat.PowerPoint, BakeSettings.NoChange));
  }
}
