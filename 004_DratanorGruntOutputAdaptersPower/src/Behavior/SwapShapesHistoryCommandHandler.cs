/*
 * Exchanges the top-left corners of two shapes after ensuring a history step. The sizes stay
 * unchanged.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    using Dratanor.Oak.Core.Behavior;

    public class SwapShapesHistoryCommandHandler : IHistoryCommandHandler<SwapShapesHistoryCommand>
    {
        public void Execute(SwapShapesHistoryCommand command, IHistoryCommandContext ctx)
        {
            var first = command.FirstShape;
            var second = command.SecondShape;
            ctx.EnsureHistoryStep();

            // The first shape's coordinates are saved before they are overwritten; otherwise the
            // second shape would get its own position back.
            var left = first.Left;
            var top = first.Top;

            first.Left = second.Left;
            first.Top = second.Top;
            second.Left = left;
            second.Top = top;
        }
    }
}
