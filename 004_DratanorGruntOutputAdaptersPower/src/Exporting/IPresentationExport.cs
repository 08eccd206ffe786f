/*
 * Exports in two steps. Prepare yields a disposable exportable presentation for the requested
 * formats, and Save writes it to a PDF or PowerPoint file under the chosen overwrite rule.
 */
using Dratanor.PowerPoint.Augmentation;
using System.Collections.Immutable;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting
{
    public interface IPresentationExport
    {
        IExportablePresentation Prepare(IPresentation presentation, ExportFormat exportFormat);
        /// <summary>
        /// This overload also removes the slides identified in the set and applies the given bake
        /// settings.
        /// </summary>
        IExportablePresentation Prepare(IPresentation presentation, ExportFormat exportFormat, ImmutableHashSet<int> slidesToRemove, BakeSettings bakeSettings);

        void Save(IExportablePresentation preparedPresentation, PdfFile destination, OverwriteInstruction overwriteInstruction);
        void Save(IExportablePresentation preparedPresentation, PowerPointFile destination, OverwriteInstruction overwriteInstruction);
    }
}
