/*
 * Supplies the ribbon entry for converting a native chart. CreateElement describes a large button
 * labelled with s_name, and Create binds a new ConvertSelectedChartToGruntCommand to a
 * SimpleRibbonButton. Both outputs carry the _id fetched in the constructor, which is how the
 * described element and the working button are paired.
 */
using System;

using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;

using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ConvertSelectedChartFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public ConvertSelectedChartFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<ConvertSelectedChartFactory>();
        }

        public ButtonElement CreateElement()
        {
            // Large, unlike the Normal size that the other ButtonElement factories in this folder
            // pass.
            const Size size = Size.Large;
            var       labelDisplay = RibbonLabelDisplay.Show;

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
            // A new command object is built on each Create call and handed to the action factory,
            // whose result becomes the button's action.
            var command = buttonActionFactory.Create(
                new ConvertSelectedChartToGruntCommand()
            );

            return new SimpleRibbonButton(_id, s_name, command, s_icon);
        }

        private readonly string        _id;
        private static readonly AbstractIcons s_icon = AbstractIcons.OfficeObjectAdd2;
        private static readonly string      s_name = "Convert native chart";
    }
}
