/*
 * Defines the "Selected slides" ribbon entry that runs a SendSelectedSlidesPresetCommand. The ID
 * set in the constructor appears in both outputs. CreateElement wraps it with a shown label into
 * an UnsizedButtonElement through CreateAction. Create combines it with the name, the
 * PresentationAdd icon and the action the factory builds from a new command.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;

using Dratanor.Office.Extensibility.Elements;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ExportMailSelectedSlidesCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        public ExportMailSelectedSlidesCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<ExportMailSelectedSlidesCommandFactory>();
        }

        /// <inheritdoc />
        public UnsizedButtonElement CreateElement()
        {
            var labelDisplay = RibbonLabelDisplay.Show;

            var label = new LabelAttributeElement(
                s_name,
                labelDisplay
            );

            return UnsizedButtonElement.CreateAction(_id, label, false, false, false);
        }

        /// <inheritdoc />
        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // The factory receives the command instance and returns the object that
            // SimpleRibbonButton takes as its command; this class keeps no reference to either.
            var command = buttonActionFactory.Create(
                new SendSelectedSlidesPresetCommand()
            );

            return new SimpleRibbonButton(_id, s_name, command, s_icon);
        }

        private readonly string        _id;
        private static readonly AbstractIcons s_icon = AbstractIcons.PresentationAdd;
        private static readonly string      s_name = "Selected slides";
    }
}
