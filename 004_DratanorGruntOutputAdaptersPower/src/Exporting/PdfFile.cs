namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting
{
    /// <summary>
    /// A PDF file that a presentation is exported to.
    /// </summary>
    public sealed class PdfFile : IExportFile
    {
        public PdfFile(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
    }
}
