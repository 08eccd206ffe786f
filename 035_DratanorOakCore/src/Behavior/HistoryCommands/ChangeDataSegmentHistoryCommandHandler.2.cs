/*
 * Handles a change-data-segment history command by building a
 * ChangeDataSegmentHistoryCommandProcess from the command's segment and modifier key and running
 * it through the supplied history context.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Behavior.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeDataSegmentHistoryCommandHandler<TDataSegment> : IHistoryCommandHandler<ChangeDataSegmentHistoryCommand>
        where TDataSegment : class, IDataEquatable<TDataSegment>
    {
        public void Execute(ChangeDataSegmentHistoryCommand command, IHistoryCommandContext ctx) =>
            ctx.Run(new ChangeDataSegmentHistoryCommandProcess(command.Segment, command.ModifierKey));
    }
}
