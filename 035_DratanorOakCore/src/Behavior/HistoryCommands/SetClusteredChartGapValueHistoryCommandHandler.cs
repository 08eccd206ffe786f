/*
 * Sets the clustered chart gap by applying a gap value process, with the command's value, to the
 * plot definition with the given key.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
    using Dratanor.Oak.Core.Processes.ProjectProcesses;

    public sealed class SetClusteredChartGapValueHistoryCommandHandler : IHistoryCommandHandler<SetClusteredChartGapValueHistoryCommand>
    {
        public void Execute(SetClusteredChartGapValueHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetClusteredChartGapValueProcess(command.GapSize)));
        }
    }
}
