/*
 * Builds the target file of an export from a folder, a base name and a format, choosing the PDF or
 * PowerPoint file type and adding the matching extension. Both typed creators can also be called
 * directly.
 */
using System;
using System.IO;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting
{
    /// <summary>
    /// Names the file of each export format in a directory, with the extension of its format.
    /// </summary>
    public sealed class ExportFileFactory : IExportFileFactory
    {
        public IExportFile CreateExportFile(string directory, string fileName, ExportFileType exportFormat)
        {
            switch (exportFormat)
            {
                case ExportFileType.PowerPoint:
                    return CreatePowerPointExportFile(directory, fileName);
                case ExportFileType.PDF:
                    return CreatePdfExportFile(directory, fileName);
                default:
                    // Only the two named formats are handled, so any other value, such as an
                    // integer cast to the enum, throws here.
                    throw new NotSupportedException($"Unknown export file type: {exportFormat}");
            }
        }

        /// <summary>
        /// The extension is appended, not swapped: "report.v2" becomes "report.v2.pdf".
        /// Path.Combine returns the second part alone when that part is rooted, so a rooted
        /// fileName ignores the directory.
        /// </summary>
        public PdfFile CreatePdfExportFile(string directory, string fileName) =>
            new PdfFile(Path.Combine(directory, fileName + ".pdf"));

        public PowerPointFile CreatePowerPointExportFile(string directory, string fileName) =>
            new PowerPointFile(Path.Combine(directory, fileName + ".pptx"));
    }
}
