/*
 * Builds the "Save render" ribbon button that triggers a SaveRenderTestDataFromProjectCommand. The
 * constructor asks the provider for an ID keyed on this type. CreateElement uses that ID for a
 * normal-sized ButtonElement with its label shown. Create uses it again for a SimpleRibbonButton
 * that carries the name, the ImportHierarchy icon and the action the factory makes from a new
 * command.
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
    public sealed class SaveRenderTestDataFromProjectFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public SaveRenderTestDataFromProjectFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<SaveRenderTestDataFromProjectFactory>();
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
            var command = buttonActionFactory.Create(
                new SaveRenderTestDataFromProjectCommand()
            );

            return new SimpleRibbonButton(_id, s_name, command, s_icon);
        }


        private readonly string       _id;
        private static readonly AbstractIcons s_icon = AbstractIcons.ImportHierarchy;
        /// <summary>
        /// The button text is shorter than the command name, and this field is the only place the
        /// entry's visible name is set.
        /// </summary>
        private static readonly string        s_name = "Save render";
    }
}
