/*
 * An export target identified only by its file path.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting
{
    public interface IExportFile
    {
        string FilePath { get; }
    }
}
