/*
 * Runs one ChangeDataSegmentHistoryCommandProcess with the command's segment and modifier key in
 * the given context.
 */
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeDataSegmentHistoryCommandHandler : IHistoryCommandHandler<ChangeDataSegmentHistoryCommand>
    {
        public void Execute(ChangeDataSegmentHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new ChangeDataSegmentHistoryCommandProcess(command.Segment, command.ModifierKey));
        }
    }
}
