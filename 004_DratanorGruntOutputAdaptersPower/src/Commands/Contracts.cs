namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    public interface IExportResult
    {
        LocalFile File { get; }
    }

    /// <summary>
    /// Bit values allow combinations, but GetFormatExtension accepts only a single member.
    /// </summary>
    [System.Flags]
    public enum ExportFormat
    {
        PowerPoint = 1 << 0,

        PDF = 1 << 1
    }

    public enum BakeSettings
    {
        NoChange,

        Bake
    }
}
