/*
 * Declares and builds one ribbon button that runs a ShowAbstractIconsCommand. The constructor
 * fixes _id once. CreateElement uses that id for the declared layout, and Create uses it for the
 * runtime button. Because both read only _id, their results refer to the same control whatever
 * order they are called in.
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
    public sealed class ShowAbstractIconsFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public ShowAbstractIconsFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<ShowAbstractIconsFactory>();
        }

        public ButtonElement CreateElement()
        {
            var size = Size.Normal;
            var labelDisplay = RibbonLabelDisplay.Normal;

            // The element carries only the label and size. The icon reaches the runtime button
            // alone, through Create.
            var attributeLabel = new LabelAttributeElement(s_name, labelDisplay);

            return ButtonElement.Create(_id, attributeLabel, size);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            var command = new ShowAbstractIconsCommand();
            // Each call makes a new command and wraps it through the supplied action factory, so
            // buttons built here share no command.
            var action = buttonActionFactory.Create(command);

            return new SimpleRibbonButton(_id, s_name, action, s_icon);
        }

        private const string s_name = "Show icons";
        private static readonly AbstractIcons? s_icon = AbstractIcons.AlignMiddle;

        private readonly string _id;
    }
}
