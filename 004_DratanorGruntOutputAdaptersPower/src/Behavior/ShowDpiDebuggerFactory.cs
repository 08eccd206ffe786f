/*
 * Declares and builds one ribbon button that runs a ShowDpiDebuggerCommand. The id is obtained
 * once from the provider, keyed by this factory type. The layout element from CreateElement and
 * the runtime button from Create both carry that id, so they match in any call order.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ShowDpiDebuggerFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public ShowDpiDebuggerFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<ShowDpiDebuggerFactory>();
        }

        public ButtonElement CreateElement()
        {
            var size = Size.Normal;
            var labelDisplay = RibbonLabelDisplay.Normal;

            // The same s_name feeds this label and the runtime button's name.
            var attributeLabel = new LabelAttributeElement(s_name, labelDisplay);

            return ButtonElement.Create(_id, attributeLabel, size);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // A fresh command per call, passed through the caller's action factory to produce the
            // button's action.
            var command = new ShowDpiDebuggerCommand();
            var action = buttonActionFactory.Create(command);

            return new SimpleRibbonButton(_id, s_name, action, s_icon);
        }

        private const string s_name = "Dpi Debugger";
        private static readonly AbstractIcons? s_icon = AbstractIcons.Error;

        private readonly string _id;
    }
}
