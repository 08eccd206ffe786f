/*
 * Lists the edges and centre lines used as anchors by the alignment tools.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public enum AlignmentAnchor
    {
        Left,
        Top,
        Right,
        Bottom,
        Middle,
        Center
    }
}
