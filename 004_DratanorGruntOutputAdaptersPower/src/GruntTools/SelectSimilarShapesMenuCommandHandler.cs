/*
 * Handles SelectSimilarShapesMenuCommand; Execute has an empty body, so dispatching this command
 * leaves the document and selection unchanged.
 */
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    [VisualizeProgress]
    public sealed class SelectSimilarShapesMenuCommandHandler
        : ICommandHandler<SelectSimilarShapesMenuCommand, ICommandContext>
    {
        public void Execute(SelectSimilarShapesMenuCommand command, ICommandContext ctx)
        {
        }
    }
}
