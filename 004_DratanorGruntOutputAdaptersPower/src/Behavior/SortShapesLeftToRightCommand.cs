/*
 * A shapes command for a document window that adds nothing beyond its own type to ShapesCommand.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    using Dratanor.PowerPoint.Augmentation;

    public class SortShapesLeftToRightCommand : ShapesCommand
    {
        public SortShapesLeftToRightCommand(IDocumentWindow documentWindow)
            : base(documentWindow)
        {
        }
    }
}
