/*
 * Declares and builds the ribbon button that opens a feedback flow of the BugReport type. The
 * constructor fixes _id. CreateElement returns an unsized action element labelled with s_name.
 * Create returns a simple runtime button with the same id, name and the ErrorOutline icon.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class StartContactSupportFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        public StartContactSupportFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<StartContactSupportFactory>();
        }

        public UnsizedButtonElement CreateElement()
        {
            var labelDisplay = RibbonLabelDisplay.Normal;

            var attributeLabel = new LabelAttributeElement(s_name, labelDisplay);

            // Unsized element, so no Size value is chosen. Only the id and label are given to
            // CreateAction.
            return UnsizedButtonElement.CreateAction(_id, attributeLabel);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // The feedback command is fixed to FeedbackType.BugReport. Each call makes a new one.
            var command = new StartFeedbackCommand(FeedbackType.BugReport);
            var action = buttonActionFactory.Create(command);

            return new SimpleRibbonButton(_id, s_name, action, s_icon);
        }

        private const string s_name = "Contact support";
        private static readonly AbstractIcons? s_icon = AbstractIcons.ErrorOutline;

        private readonly string _id;
    }
}
