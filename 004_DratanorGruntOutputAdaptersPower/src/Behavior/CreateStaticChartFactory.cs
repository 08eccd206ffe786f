/*
 * Produces the "Static chart" ribbon button, whose action is a ShowChartPlotTypesCommand.
 * CreateElement builds the normal-sized, labelled ButtonElement from the ID obtained in the
 * constructor. Create routes a new command through the given IOfficeActionFactory and returns a
 * SimpleRibbonButton that shares that ID, the name and the chart icon.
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
    public sealed class CreateStaticChartFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public CreateStaticChartFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<CreateStaticChartFactory>();
        }

        public ButtonElement CreateElement()
        {
            const Size size = Size.Normal;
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
            // The command type is named explicitly as the generic argument; the returned action,
            // not the raw command, is what the SimpleRibbonButton receives.
            var command = buttonActionFactory.Create<ShowChartPlotTypesCommand>(
                new ShowChartPlotTypesCommand()
            );

            return new SimpleRibbonButton(_id, s_name, command, s_icon);
        }


        /// <summary>
        /// Set once in the constructor and read by both CreateElement and Create, which ties the
        /// two outputs together.
        /// </summary>
        private readonly string       _id;
        private static readonly AbstractIcons s_icon = AbstractIcons.Chart;
        private static readonly string        s_name = "Static chart";
    }
}
