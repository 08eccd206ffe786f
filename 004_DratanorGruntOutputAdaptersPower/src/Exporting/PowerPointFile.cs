namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting
{
    /// <summary>
    /// A presentation file that a copy of a presentation is saved to.
    /// </summary>
    public sealed class PowerPointFile : IExportFile
    {
        public PowerPointFile(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
    }
}
