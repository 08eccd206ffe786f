/*
 * Builds the "Video training" button. CreateElement gives an unsized action element labelled with
 * the name as text. Create turns an academy-opening command into an action and places it on a
 * SimpleRibbonButton with the Academy icon and key tip. The ID is fetched once from the provider
 * in the constructor.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Properties;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

public sealed class StartGettingStartedFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
{
    private readonly             string        _id;

    private static readonly      string        s_keyTip = "GA";
    private static readonly      string        s_name   = "Video training";
    private static readonly      AbstractIcons s_icon   = AbstractIcons.Academy;

    public StartGettingStartedFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
    {
        // Stored once, keyed on this factory type, so CreateElement and Create agree on the ID.
        _id = buttonIdProvider.CreateID<StartGettingStartedFactory>();
    }

    public UnsizedButtonElement CreateElement()
    {
        var labelDisplay = RibbonLabelDisplay.Text;
        var labelElement = new Office.Extensibility.Elements.LabelAttributeElement(s_name, labelDisplay);

        return UnsizedButtonElement.CreateAction(_id, labelElement);
    }

    public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
    {
        // A new argument-free command is built on each Create call, and the action factory
        // converts it into what the button runs.
        var action = buttonActionFactory.Create(new OpenGruntAcademyCommand());
        return new SimpleRibbonButton(_id, s_name, action, s_icon, s_keyTip);
    }
}
