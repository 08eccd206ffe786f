/*
 * Produces the Selected slides export button both as a markup element and as a live ribbon button,
 * and both carry the same id. The constructor fetches that id once from the provider, keyed by
 * this factory's type. Create wires the button to StartExportSelectedSlidesPresetCommand through
 * the action factory it is given.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands.Factories
{
    /// <summary>
    /// Ribbon factory for the "Selected slides" export action of the export menu; the mail menu's
    /// ExportMailSelectedSlidesCommandFactory is its mail twin.
    /// </summary>
    public sealed class ExportSelectedSlidesCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        public ExportSelectedSlidesCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<ExportSelectedSlidesCommandFactory>();
        }

        /// <inheritdoc />
        public UnsizedButtonElement CreateElement()
        {
            var label = new LabelAttributeElement(s_name, RibbonLabelDisplay.Show);

            // Uses the same id and label text as the runtime button from Create, so the ribbon
            // markup and the button line up.
            return UnsizedButtonElement.CreateAction(_id, label, false, false, false);
        }

        /// <inheritdoc />
        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // A fresh command is wrapped on every call, so buttons from one factory never share a
            // command instance.
            var command = buttonActionFactory.Create(new StartExportSelectedSlidesPresetCommand());

            return new SimpleRibbonButton(_id, s_name, command, s_icon);
        }

        private readonly string _id;
        private static readonly AbstractIcons s_icon = AbstractIcons.PresentationAdd;
        private static readonly string s_name = "Selected slides";
    }
}
