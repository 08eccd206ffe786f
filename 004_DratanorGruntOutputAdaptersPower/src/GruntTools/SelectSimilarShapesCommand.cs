/*
 * Immutable command that carries one ShapeSelectionTrait, set at construction, naming which aspect
 * of the reference shape to match.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class SelectSimilarShapesCommand
    {
        public SelectSimilarShapesCommand(ShapeSelectionTrait selectionTrait)
        {
            SelectionTrait = selectionTrait;
        }

        public ShapeSelectionTrait SelectionTrait { get; }
    }
}
