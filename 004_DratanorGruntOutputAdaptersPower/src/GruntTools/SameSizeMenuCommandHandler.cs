/*
 * Handles SameSizeMenuCommand with an empty Execute, so dispatching it neither changes shapes nor
 * calls the context.
 */
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    [VisualizeProgress]
    public sealed class SameSizeMenuCommandHandler : ICommandHandler<SameSizeMenuCommand, ICommandContext>
    {
        public void Execute(SameSizeMenuCommand command, ICommandContext ctx)
        { }
    }
}
