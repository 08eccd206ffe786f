/*
 * Supplies the "Presentation as PDF" ribbon entry, which runs a
 * SendPresentationAsPdfPresetCommand. Unlike the sized button factories, it implements
 * IElementFactory of UnsizedButtonElement. CreateElement therefore passes no size, only the ID, a
 * shown label and three false flags, to CreateAction. Create pairs the same ID and name with the
 * command's action and the PresentationPut icon.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;

using Dratanor.Office.Extensibility.Elements;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ExportMailPresentationAsPdfCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        public ExportMailPresentationAsPdfCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<ExportMailPresentationAsPdfCommandFactory>();
        }

        /// <inheritdoc />
        public UnsizedButtonElement CreateElement()
        {
            var labelDisplay = RibbonLabelDisplay.Show;

            var label = new LabelAttributeElement(
                s_name,
                labelDisplay
            );

            // No Size argument is supplied here, in contrast with the ButtonElement.Create calls
            // used by the sized factories.
            return UnsizedButtonElement.CreateAction(_id, label, false, false, false);
        }

        /// <inheritdoc />
        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            var command = buttonActionFactory.Create(
                new SendPresentationAsPdfPresetCommand()
            );

            return new SimpleRibbonButton(_id, s_name, command, s_icon);
        }

        private readonly string        _id;
        private static readonly AbstractIcons s_icon = AbstractIcons.PresentationPut;
        private static readonly string      s_name = "Presentation as PDF";
    }
}
