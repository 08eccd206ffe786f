/*
 * Carries only the document window whose multi-shape selection the top-to-bottom handler spaces
 * out.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    using Dratanor.PowerPoint.Augmentation;

    public class SortShapesTopToBottomCommand : ShapesCommand
    {
        public SortShapesTopToBottomCommand(IDocumentWindow documentWindow)
            : base(documentWindow)
        { 
        }
    }
}
