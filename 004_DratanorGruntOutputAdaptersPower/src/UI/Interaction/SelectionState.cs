/*
 * Classifies a selection as none, single or multiple, with values zero to two.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    public enum SelectionState
    {
        None = 0,
        Single = 1,
        Multiple = 2
    }
}
