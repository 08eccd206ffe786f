/*
 * Builds the short "Feedback" button. CreateElement returns an unsized action element labelled
 * with the name as text. Create turns a Smile feedback command into an action and puts it on a
 * SimpleRibbonButton with the feedback-smiley icon and no key tip. The ID is taken once from the
 * provider in the constructor.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Properties;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

public sealed class StartFeedbackSmileyShortFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
{
    private readonly             string                                             _id;

    private static readonly      string         s_name = "Feedback";
    private static readonly      AbstractIcons  s_icon = AbstractIcons.FeedbackSmiley;

    public StartFeedbackSmileyShortFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
    {
        // Computed once per instance and shared by both methods, so the layout element and the
        // live button line up.
        _id = buttonIdProvider.CreateID<StartFeedbackSmileyShortFactory>();
    }

    public UnsizedButtonElement CreateElement()
    {
        var labelDisplay = RibbonLabelDisplay.Text;
        var labelElement = new Office.Extensibility.Elements.LabelAttributeElement(s_name, labelDisplay);

        // The default CreateAction overload, as the Frown button uses.
        return UnsizedButtonElement.CreateAction(_id, labelElement);
    }

    public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
    {
        // The Submit feedback factory builds an identical Smile command, so the two buttons differ
        // only in ID, name and icon.
        var action = buttonActionFactory.Create(new Oak.UI.Commands.StartFeedbackCommand(Oak.Core.Enums.FeedbackType.Smile));
        return new SimpleRibbonButton(_id, s_name, action, s_icon);
    }
}
