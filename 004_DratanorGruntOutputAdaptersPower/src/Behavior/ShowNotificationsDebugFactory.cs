/*
 * Declares and builds one ribbon button that runs a ShowNotificationDebugCommand. The constructor
 * fixes _id. CreateElement describes a normal-size labelled button under that id, and Create binds
 * the same id to a runtime button whose action wraps the command.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ShowNotificationsDebugFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public ShowNotificationsDebugFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<ShowNotificationsDebugFactory>();
        }

        public ButtonElement CreateElement()
        {
            var size = Size.Normal;
            var labelDisplay = RibbonLabelDisplay.Normal;

            // The icon is absent from this element. The runtime button gets the AlignMiddle icon,
            // the same one ShowAbstractIconsFactory uses.
            var attributeLabel = new LabelAttributeElement(s_name, labelDisplay);

            return ButtonElement.Create(_id, attributeLabel, size);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // A new command is created on each call, so buttons built separately do not share it.
            var command = new ShowNotificationDebugCommand();
            var action = buttonActionFactory.Create(command);

            return new SimpleRibbonButton(_id, s_name, action, s_icon);
        }

        private const string s_name = "Show notifications";
        private static readonly AbstractIcons? s_icon = AbstractIcons.AlignMiddle;

        private readonly string _id;
    }
}
