/*
 * Handles a line color command by building a color pointer from the command color's alpha, red,
 * green and blue components. It runs a SetStaticFillColorProcess with that color on the command's
 * target, inside a ChangePlotDefinitionProcess for the given plot definition key.
 */
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetStaticLineColorHistoryCommandHandler : IHistoryCommandHandler<SetStaticLineColorHistoryCommand>
    {
        public void Execute(SetStaticLineColorHistoryCommand command, IHistoryCommandContext ctx)
        {
            var process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey,
                new SetStaticFillColorProcess(ColorPointer.FromArgb(command.Color.A, command.Color.R, command.Color.G, command.Color.B), command.Target));

            ctx.Run(process);
        }
    }
}
