/*
 * Creates export targets from a directory and a file name, either for a chosen ExportFileType or
 * directly as PDF or PowerPoint files.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting
{
    public interface IExportFileFactory
    {
        IExportFile CreateExportFile(string directory, string fileName, ExportFileType exportFormat);
        PdfFile CreatePdfExportFile(string directory, string fileName);
        PowerPointFile CreatePowerPointExportFile(string directory, string fileName);
    }
}
