/*
 * Provides the "Sanitize project" ribbon button driven by a SanitizeProjectCommand. A single ID
 * from the constructor names both outputs. CreateElement describes it as a normal-sized
 * ButtonElement with a shown label. Create returns a SimpleRibbonButton that also holds the name,
 * the Tidy icon and the action the factory produces from a new command.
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
    public sealed class SanitizeProjectFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public SanitizeProjectFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<SanitizeProjectFactory>();
        }


        public ButtonElement CreateElement()
        {
            const Size size = Size.Normal;
            var       labelDisplay = RibbonLabelDisplay.Show;

            var label = new LabelAttributeElement(
                s_name,
                labelDisplay
            );

            // The three false flags match every other ButtonElement factory in this folder, so
            // this entry differs from the Normal-sized ones only by ID and label.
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
                new SanitizeProjectCommand()
            );

            return new SimpleRibbonButton(_id, s_name, command, s_icon);
        }


        private readonly string       _id;
        private static readonly AbstractIcons s_icon = AbstractIcons.Tidy;
        private static readonly string        s_name = "Sanitize project";
    }
}
