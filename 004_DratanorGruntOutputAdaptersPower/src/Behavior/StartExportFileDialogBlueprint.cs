/*
 * Describes the "Save copy" ribbon button, with the SaveToClipboard icon and keytip SC.
 * CreateHandler bakes a StartExportDialogCommand set for file export of the selected slides in
 * PowerPoint format, with BakeSettings.NoChange.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
  public sealed class StartExportFileDialogBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonKeytipProvider
  {
    public Library.Meta.AbstractIcons Icon => Library.Meta.AbstractIcons.SaveToClipboard;

    public string Keytip => "SC";

    /// <summary>
    /// The narrow no-break space (U+202F) keeps "Save" and "copy" from being split across lines.
    /// The same string is also handed to the dialog command through Name.
    /// </summary>
    public string Name => "Save\u202fcopy";

    public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
      => args.Commands.Bake(new StartExportDialogCommand(Name, ExportType.File, ExportMode.SelectedSlides, ExportFormat.PowerPoint, BakeSettings.NoChange));
  }
}
