/*
 * Marker message with no data, dispatched by the Same Size menu button.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class SameSizeMenuCommand
    {
    }
}
