/*
 * Command with no parameters, handled by SelectSimilarShapesMenuCommandHandler.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class SelectSimilarShapesMenuCommand
    {
        public SelectSimilarShapesMenuCommand()
        {
        }
    }
}
