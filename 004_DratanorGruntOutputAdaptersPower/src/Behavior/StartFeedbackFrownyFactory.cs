/*
 * Builds the "Send a frown" feedback button. CreateElement gives an unsized action element
 * labelled with the name as text. Create wraps a Frown feedback command in a SimpleRibbonButton
 * with the frowny-face icon. The ID is fetched once in the constructor and is the only
 * per-instance state.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Properties;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

public class StartFeedbackFrownyFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
{
    private readonly             string                                             _id;

    /// <summary>
    /// No key tip is declared, so Create uses the SimpleRibbonButton constructor without one.
    /// </summary>
    private static readonly      string                         s_name = "Send a frown";
    private static readonly      AbstractIcons                  s_icon = AbstractIcons.FrownyFace;

    public StartFeedbackFrownyFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
    {
        // Kept once so CreateElement and Create return matching IDs.
        _id = buttonIdProvider.CreateID<StartFeedbackFrownyFactory>();
    }

    public UnsizedButtonElement CreateElement()
    {
        var labelDisplay = RibbonLabelDisplay.Text;
        var labelElement = new Office.Extensibility.Elements.LabelAttributeElement(s_name, labelDisplay);

        // The default CreateAction overload, as the Smiley and Submit factories use.
        return UnsizedButtonElement.CreateAction(_id, labelElement);
    }

    public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
    {
        // The Frown type is the only difference from the Smile command the Feedback and Submit
        // feedback factories build.
        var action = buttonActionFactory.Create(new Oak.UI.Commands.StartFeedbackCommand(Oak.Core.Enums.FeedbackType.Frown));
        return new SimpleRibbonButton(_id, s_name, action, s_icon);
    }
}
