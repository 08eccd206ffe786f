/*
 * Builds the Send ribbon entry. CreateElement gives an unsized action element labelled with the
 * name as text. Create wraps an export-dialog command for e-mail in a SimpleRibbonButton with the
 * Send icon and key tip. The ID is fetched once in the constructor and shared by both methods.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Properties;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

public sealed class StartExportMailDialogFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
{
    private readonly              string                                             _id;

    private static readonly        string                         s_keyTip = "SM";
    private static readonly        string                         s_name   = "Send";
    private static readonly        AbstractIcons                  s_icon   = AbstractIcons.Send;

    public StartExportMailDialogFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
    {
        // Computed once per instance, keyed on this factory type, so both the layout element and
        // the live button use it.
        _id = buttonIdProvider.CreateID<StartExportMailDialogFactory>();
    }

    public UnsizedButtonElement CreateElement()
    {
        var labelDisplay = RibbonLabelDisplay.Text;
        var labelElement = new Office.Extensibility.Elements.LabelAttributeElement(s_name, labelDisplay);

        return UnsizedButtonElement.CreateAction(_id, labelElement);
    }

    public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
    {
        // Same selected slides, PowerPoint format and unchanged bake settings as the Export
        // factory; only ExportType.Email differs. The name "Send" also goes into the command as
        // its first argument.
        var command = new StartExportDialogCommand(s_name, ExportType.Email, ExportMode.SelectedSlides, Exporting.ExportFormat.PowerPoint, Exporting.BakeSettings.NoChange);
        var action  = buttonActionFactory.Create(command);
        // The key-tip overload of SimpleRibbonButton, with the Send icon.
        return new SimpleRibbonButton(_id, s_name, action, s_icon, s_keyTip);
    }
}
