/*
 * Runs a SetValueAxisTickmarkPositionProcess through the history context, passing it the command's
 * tickmark position and value axis key directly, with no wrapping process.
 */
using Dratanor.Oak.Core.Behavior.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetValueAxisTickmarkPositionHistoryCommandHandler : IHistoryCommandHandler<SetValueAxisTickmarkPositionHistoryCommand>
    {
        public void Execute(SetValueAxisTickmarkPositionHistoryCommand command, IHistoryCommandContext ctx)
        {
            var process = new SetValueAxisTickmarkPositionProcess(command.TickmarkPosition, command.ValueAxisKey);

            ctx.Run(process);
        }
    }
}
