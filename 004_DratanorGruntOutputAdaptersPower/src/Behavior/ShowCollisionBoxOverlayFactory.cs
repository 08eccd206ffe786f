/*
 * Declares and builds one ribbon button that runs a ShowCollisionBoxOverlayCommand. The id comes
 * from the provider, keyed by this factory type, and is stored once. The layout element and the
 * runtime button both carry that id, so they refer to one control.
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
    public sealed class ShowCollisionBoxOverlayFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public ShowCollisionBoxOverlayFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<ShowCollisionBoxOverlayFactory>();
        }

        public ButtonElement CreateElement()
        {
            var size = Size.Normal;
            var labelDisplay = RibbonLabelDisplay.Normal;

            // s_name serves both as this label and as the runtime button's name, which keeps the
            // declared label and the live button in step.
            var attributeLabel = new LabelAttributeElement(s_name, labelDisplay);

            return ButtonElement.Create(_id, attributeLabel, size);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // A new command is made on every call and turned into an action by the caller's
            // factory.
            var command = new ShowCollisionBoxOverlayCommand();
            var action = buttonActionFactory.Create(command);

            return new SimpleRibbonButton(_id, s_name, action, s_icon);
        }

        private const string s_name = "Show mask";
        private static readonly AbstractIcons? s_icon = AbstractIcons.Masks;

        private readonly string _id;
    }
}
