/*
 * Describes one ribbon button in two forms that share one id. CreateElement yields the markup
 * element with a visible label. Create yields the live button, bound to a start-export command
 * through the given action factory. The id is requested once, in the constructor, from the
 * provider and keyed by this factory's type; label and icon are fixed.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands.Factories
{
    /// <summary>
    /// Ribbon factory for the "Presentation as PDF" export action of the export menu; the mail menu's
    /// ExportMailPresentationAsPdfCommandFactory is its mail twin.
    /// </summary>
    public sealed class ExportPresentationAsPdfCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        public ExportPresentationAsPdfCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<ExportPresentationAsPdfCommandFactory>();
        }

        /// <inheritdoc />
        public UnsizedButtonElement CreateElement()
        {
            var label = new LabelAttributeElement(s_name, RibbonLabelDisplay.Show);

            // The element and the button built in Create use the same s_name, so the markup label
            // and the runtime button name agree.
            return UnsizedButtonElement.CreateAction(_id, label, false, false, false);
        }

        /// <inheritdoc />
        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // Each call wraps a new StartExportPresentationAsPdfPresetCommand, so buttons made by
            // one factory share no command object.
            var command = buttonActionFactory.Create(new StartExportPresentationAsPdfPresetCommand());

            return new SimpleRibbonButton(_id, s_name, command, s_icon);
        }

        private readonly string _id;
        private static readonly AbstractIcons s_icon = AbstractIcons.PresentationPut;
        private static readonly string s_name = "Presentation as PDF";
    }
}
