/*
 * Sets a value axis line thickness by wrapping a SetValueAxisLineThicknessProcess in a
 * ChangeValueAxisSettingsProcess for the command's axis key. Both Execute overloads build the same
 * process, so the command acts the same whether it runs through a history context or a plain
 * command context.
 */
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.ValueAxisSettingsProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetValueAxisLineThicknessHistoryCommandHandler : IHistoryCommandHandler<SetValueAxisLineThicknessHistoryCommand>, ICommandHandler<SetValueAxisLineThicknessHistoryCommand, ICommandContext>
    {
        public void Execute(SetValueAxisLineThicknessHistoryCommand command, IHistoryCommandContext ctx)
        {
            var process = new ChangeValueAxisSettingsProcess(command.ValueAxisKey,
                new SetValueAxisLineThicknessProcess(command.Thickness));

            ctx.Run(process);
        }

        public void Execute(SetValueAxisLineThicknessHistoryCommand command, ICommandContext ctx) =>
            ctx.Run(new ChangeValueAxisSettingsProcess(command.ValueAxisKey, new SetValueAxisLineThicknessProcess(command.Thickness)));
    }
}
