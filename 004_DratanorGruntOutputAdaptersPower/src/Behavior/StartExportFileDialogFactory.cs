/*
 * Builds the Export ribbon entry. CreateElement yields an unsized action element labelled with the
 * name as text. Create wires an export-dialog command into a SimpleRibbonButton with the Export
 * icon and key tip. The only per-instance state is the ID, computed once from the provider and
 * shared by both methods.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Properties;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

public sealed class StartExportFileDialogFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
{
    private readonly              string                                             _id;

    private static readonly        string                         s_keyTip = "SC";
    private static readonly        string                         s_name   = "Export";
    private static readonly        AbstractIcons                  s_icon   = AbstractIcons.Export;

    public StartExportFileDialogFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
    {
        // Keyed on this factory type and kept for the object's lifetime, so the layout element and
        // the live button match.
        _id = buttonIdProvider.CreateID<StartExportFileDialogFactory>();
    }

    public UnsizedButtonElement CreateElement()
    {
        var labelDisplay = RibbonLabelDisplay.Text;
        var labelElement = new Office.Extensibility.Elements.LabelAttributeElement(s_name, labelDisplay);

        return UnsizedButtonElement.CreateAction(_id, labelElement);
    }

    public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
    {
        // Exports the selected slides as a file in PowerPoint format, with bake settings left
        // unchanged. The Send factory builds the same command, except with ExportType.Email. The
        // name is also the command's first argument.
        var command = new StartExportDialogCommand(s_name, ExportType.File, ExportMode.SelectedSlides, Exporting.ExportFormat.PowerPoint, Exporting.BakeSettings.NoChange);
        var action  = buttonActionFactory.Create(command);
        // This overload takes the key tip as well as the icon.
        return new SimpleRibbonButton(_id, s_name, action, s_icon, s_keyTip);
    }
}
