/*
 * Declares and builds one ribbon button that runs a ShowRenderGalleryCommand. _id is fixed once
 * from the provider, keyed by this factory type. CreateElement and Create both read only that id
 * and the constant name, so the declared element and the live button always agree on identity and
 * label.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ShowRenderGalleryFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public ShowRenderGalleryFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<ShowRenderGalleryFactory>();
        }

        public ButtonElement CreateElement()
        {
            var size = Size.Normal;
            var labelDisplay = RibbonLabelDisplay.Normal;

            var attributeLabel = new LabelAttributeElement(s_name, labelDisplay);

            // The element holds id, label and size. The Gallery icon goes only to the runtime
            // button.
            return ButtonElement.Create(_id, attributeLabel, size);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // Each call creates its own command and turns it into an action via the supplied
            // factory.
            var command = new ShowRenderGalleryCommand();
            var action = buttonActionFactory.Create(command);

            return new SimpleRibbonButton(_id, s_name, action, s_icon);
        }

        private const string s_name = "Show renders";
        private static readonly AbstractIcons? s_icon = AbstractIcons.Gallery;

        private readonly string _id;
    }
}
