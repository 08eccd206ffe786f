/*
 * Defines the "Static" ribbon button that runs a CreateStaticTableObjectCommand. The
 * provider-issued ID from the constructor is used twice: by CreateElement for the normal-sized
 * ButtonElement with a shown label, and by Create for the SimpleRibbonButton. That button wraps
 * the command returned by the action factory together with the name and icon.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Oak.Core.Commands;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class CreateStaticTableFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public CreateStaticTableFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<CreateStaticTableFactory>();
        }


        public ButtonElement CreateElement()
        {
            const Size size = Size.Normal;
            var       labelDisplay = RibbonLabelDisplay.Show;

            // The label pairs the display text with RibbonLabelDisplay.Show rather than any other
            // display mode.
            var label = new LabelAttributeElement(
                s_name,
                labelDisplay
            );

            return ButtonElement.Create(
                _id,
                label,
                size,
                false,
                false,
                false
            );
        }

        /// <inheritdoc />
        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            var command = buttonActionFactory.Create(
                new CreateStaticTableObjectCommand()
            );

            return new SimpleRibbonButton(_id, s_name, command, s_icon);
        }


        private readonly string       _id;
        /// <summary>
        /// Same DataDictionary icon as the "Random" table button; only the label text tells the two
        /// apart.
        /// </summary>
        private static readonly AbstractIcons s_icon = AbstractIcons.DataDictionary;
        private static readonly string        s_name = "Static";
    }
}
