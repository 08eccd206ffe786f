/*
 * Declares and builds one ribbon button that runs a ShowDebugViewCommand. _id is fixed in the
 * constructor and read by both CreateElement and Create, so the declared element and the runtime
 * button match.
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
    public sealed class ShowDebugViewFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public ShowDebugViewFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<ShowDebugViewFactory>();
        }

        public ButtonElement CreateElement()
        {
            var size = Size.Normal;
            var labelDisplay = RibbonLabelDisplay.Normal;

            // Only label and size go into the declared element. The Error icon is attached to the
            // runtime button in Create.
            var attributeLabel = new LabelAttributeElement(s_name, labelDisplay);

            return ButtonElement.Create(_id, attributeLabel, size);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // Each Create call builds its own command, so repeated calls yield independent
            // actions.
            var command = new ShowDebugViewCommand();
            var action = buttonActionFactory.Create(command);

            return new SimpleRibbonButton(_id, s_name, action, s_icon);
        }

        private const string s_name = "Open debugger";
        private static readonly AbstractIcons? s_icon = AbstractIcons.Error;

        private readonly string _id;
    }
}
