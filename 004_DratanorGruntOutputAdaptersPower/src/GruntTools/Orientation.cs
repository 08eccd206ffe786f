/*
 * Vertical or horizontal orientation choice for the shape tools.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public enum Orientation
    {
        Vertical,
        Horizontal
    }
}
