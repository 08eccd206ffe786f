using System.Linq;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    /// <summary>
    /// Deletes slide objects.
    /// </summary>
    public sealed class DeleteShapesHistoryCommandHandler : IHistoryCommandHandler<DeleteShapesHistoryCommand>
    {
        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="ctx">The context.</param>
        public void Execute(DeleteShapesHistoryCommand command, IHistoryCommandContext ctx)
        {
            // The history step is opened before anything is removed, so the removal can be undone
            // as one step.
            ctx.EnsureHistoryStep();
            var slide = command.Slide;
            var shapes = command.Shapes;
            // The sequence is materialised once and removed in a single call.
            slide.Shapes.Remove(shapes.ToArray());
        }
    }
}
