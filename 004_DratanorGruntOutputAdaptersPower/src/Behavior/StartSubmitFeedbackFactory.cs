/*
 * Builds the "Submit feedback" button. CreateElement returns an unsized action element with a text
 * label. Create turns a Smile feedback command into an action on a SimpleRibbonButton with the
 * FeedbackView icon and no key tip. The ID is fetched once from the provider and shared by both
 * methods.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Properties;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

public sealed class StartSubmitFeedbackFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
{
    private readonly             string                                             _id;

    private static readonly      string        s_name = "Submit feedback";
    private static readonly      AbstractIcons s_icon = AbstractIcons.FeedbackView;

    public StartSubmitFeedbackFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
    {
        // Stored once, so CreateElement and Create return the same ID.
        _id = buttonIdProvider.CreateID<StartSubmitFeedbackFactory>();
    }

    public UnsizedButtonElement CreateElement()
    {
        var labelDisplay = RibbonLabelDisplay.Text;
        var labelElement = new Office.Extensibility.Elements.LabelAttributeElement(s_name, labelDisplay);

        // The default CreateAction overload, as the short Feedback button uses.
        return UnsizedButtonElement.CreateAction(_id, labelElement);
    }

    public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
    {
        // Identical to the command the short Feedback factory builds; only the ID, label and icon
        // tell the two buttons apart.
        var action = buttonActionFactory.Create(new Oak.UI.Commands.StartFeedbackCommand(Oak.Core.Enums.FeedbackType.Smile));
        return new SimpleRibbonButton(_id, s_name, action, s_icon);
    }
}
