/*
 * Builds the ribbon button labelled "Random" that triggers a CreateRandomTableObjectCommand. The
 * constructor obtains the button's ID, and CreateElement shapes a normal-sized, labelled
 * ButtonElement around it. Create passes a new command through the action factory and wraps the
 * result, with the same ID, name and icon, in a SimpleRibbonButton.
 */
using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;

using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;

using Dratanor.Oak.Core.Commands;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class CreateNewTableFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public CreateNewTableFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<CreateNewTableFactory>();
        }


        public ButtonElement CreateElement()
        {
            const Size size = Size.Normal;
            var       labelDisplay = RibbonLabelDisplay.Show;

            var label = new LabelAttributeElement(
                s_name,
                labelDisplay
            );

            // The three false arguments are passed the same way by every ButtonElement factory in
            // this folder.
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
                new CreateRandomTableObjectCommand()
            );

            return new SimpleRibbonButton(_id, s_name, command, s_icon);
        }


        private readonly string       _id;
        private static readonly AbstractIcons s_icon = AbstractIcons.DataDictionary;
        /// <summary>
        /// Label text for both the element and the button; it is what separates this entry from the
        /// "Static" one built by CreateStaticTableFactory, which shares the DataDictionary icon.
        /// </summary>
        private static readonly string        s_name = "Random";
    }
}
