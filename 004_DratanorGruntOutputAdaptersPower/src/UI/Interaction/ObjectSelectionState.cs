/*
 * Per-object selection: not selected, selected alone, or part of a multi-shape selection.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    public enum ObjectSelectionState
    {
        NotSelected,
        SelectedAlone,
        PartOfMultiShapeSelection
    }
}
