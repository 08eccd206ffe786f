/*
 * Names three numbering directions: horizontal, vertical and selected.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public enum NumberingDirection
    {
        Horizontal,
        Vertical,
        Selected
    }
}
