/*
 * Creates the "Presentation" ribbon entry, backed by a SendAsPresentationPresetCommand.
 * CreateElement returns an UnsizedButtonElement, built by CreateAction from the constructor's ID
 * and a label shown with its text. Create turns a new command into an action through the given
 * factory and returns it in a SimpleRibbonButton with the ID, the name and the PresentationExcel
 * icon.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;

using Dratanor.Office.Extensibility.Elements;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ExportMailPresentationCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        public ExportMailPresentationCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<ExportMailPresentationCommandFactory>();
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
            var command = buttonActionFactory.Create(new SendAsPresentationPresetCommand());

            return new SimpleRibbonButton(_id, s_name, command, s_icon);
        }

        private readonly          string        _id;
        private static readonly   AbstractIcons s_icon = AbstractIcons.PresentationExcel;
        /// <summary>
        /// Shorter than the "Presentation as PDF" label of
        /// ExportMailPresentationAsPdfCommandFactory, which follows the same unsized pattern with a
        /// different command.
        /// </summary>
        private static readonly   string        s_name = "Presentation";
    }
}
