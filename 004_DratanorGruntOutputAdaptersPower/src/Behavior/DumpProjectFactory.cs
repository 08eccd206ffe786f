/*
 * Provides the "Dump project" ribbon button whose work is done by a DumpProjectCommand. The ID
 * obtained in the constructor links the two products: the normal-sized, labelled ButtonElement
 * from CreateElement and the SimpleRibbonButton from Create. That button holds the action built by
 * the factory from a new command.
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
    public sealed class DumpProjectFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public DumpProjectFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            // Called once per factory instance, so the ID stays fixed for every later
            // CreateElement and Create call.
            _id = buttonIdProvider.CreateID<DumpProjectFactory>();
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
                new DumpProjectCommand()
            );

            return new SimpleRibbonButton(_id, s_name, command, s_icon);
        }


        private readonly string       _id;
        /// <summary>
        /// Shares the ImportHierarchy icon with the "Save render" button from
        /// SaveRenderTestDataFromProjectFactory.
        /// </summary>
        private static readonly AbstractIcons s_icon = AbstractIcons.ImportHierarchy;
        private static readonly string        s_name = "Dump project";
    }
}
