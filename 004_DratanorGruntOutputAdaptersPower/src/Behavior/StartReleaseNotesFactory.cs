/*
 * Builds the "What's new" button. CreateElement gives an unsized action element labelled with the
 * name as text. Create wraps a command that opens the release notes in a SimpleRibbonButton with
 * the ReleaseNotes icon and key tip. The constructor fetches the ID once, and both methods share
 * it.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Properties;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

public sealed class StartReleaseNotesFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
{
    private readonly            string        _id;

    private static readonly     string        s_keyTip = "RN";
    private static readonly     string        s_name   = "What's new";
    private static readonly     AbstractIcons s_icon   = AbstractIcons.ReleaseNotes;

    public StartReleaseNotesFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
    {
        // Computed once and keyed on this factory type, so the layout element and the live button
        // match.
        _id = buttonIdProvider.CreateID<StartReleaseNotesFactory>();
    }

    public UnsizedButtonElement CreateElement()
    {
        var labelDisplay = RibbonLabelDisplay.Text;
        var labelElement = new Office.Extensibility.Elements.LabelAttributeElement(s_name, labelDisplay);

        return UnsizedButtonElement.CreateAction(_id, labelElement);
    }

    public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
    {
        // A new argument-free command is made on each call and turned into an action by the
        // supplied factory.
        var action = buttonActionFactory.Create(new OpenGruntReleaseNotesCommand());
        return new SimpleRibbonButton(_id, s_name, action, s_icon, s_keyTip);
    }
}
