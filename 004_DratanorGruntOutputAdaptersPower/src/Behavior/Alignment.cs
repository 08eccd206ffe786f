/*
 * Lists the edges and centre lines that a shape alignment can target.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public enum Alignment
    {
        Left,
        Top,
        Right,
        Bottom,
        Middle,
        Center
    }
}
