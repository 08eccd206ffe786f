/*
 * Builds the "Knowledge base" button. CreateElement returns an unsized action element with a text
 * label. Create wraps a command that opens the knowledge base in a SimpleRibbonButton with the
 * Knowledgebase icon and key tip. The ID is taken once from the provider in the constructor and
 * reused by both methods.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Properties;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

public sealed class StartKnowledgebaseFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
{
    private readonly              string                                             _id;

    private static readonly        string                         s_keyTip = "KB";
    private static readonly        string                         s_name   = "Knowledge base";
    private static readonly        AbstractIcons                  s_icon   = AbstractIcons.Knowledgebase;

    public StartKnowledgebaseFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
    {
        // Kept for the instance's lifetime so both methods report the same ID.
        _id = buttonIdProvider.CreateID<StartKnowledgebaseFactory>();
    }

    public UnsizedButtonElement CreateElement()
    {
        var labelDisplay = RibbonLabelDisplay.Text;
        var labelElement = new Office.Extensibility.Elements.LabelAttributeElement(s_name, labelDisplay);

        return UnsizedButtonElement.CreateAction(_id, labelElement);
    }

    public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
    {
        // The argument-free command is built fresh on each call; the action factory turns it into
        // the button's action.
        var action = buttonActionFactory.Create(new OpenGruntKnowledgeBaseCommand());
        return new SimpleRibbonButton(_id, s_name, action, s_icon, s_keyTip);
    }
}
