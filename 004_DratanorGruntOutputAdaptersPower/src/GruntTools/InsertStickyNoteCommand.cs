/*
 * Empty command that the sticky-note ribbon factory hands to its button action.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class InsertStickyNoteCommand
    {
    }
}
