/*
 * Declares what an export returns: the local file it produced.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    public interface IExportResult
    {
        LocalFile File { get; }
    }
}
