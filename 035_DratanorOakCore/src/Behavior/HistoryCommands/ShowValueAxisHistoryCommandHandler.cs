/*
 * Shows a value axis by running one ChangePlotDefinitionProcess that applies two steps to the plot
 * definition as a composite. The first sets a series line thickness of 0.75 on the
 * single-value-axis target. The second places all of that axis's labels outside. Both steps are
 * aimed at the same value axis key.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ShowValueAxisHistoryCommandHandler : IHistoryCommandHandler<ShowValueAxisHistoryCommand>
    {
        public void Execute(ShowValueAxisHistoryCommand command, IHistoryCommandContext ctx)
        {
            var process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey,
                CompositeProcess.Create<IPlotDefinition>(
                    new SetSeriesLineThicknessProcess(
                        0.75,
                        new SingleValueAxisCustomizationTarget(command.ValueAxisKey)),
                    new SetLabelPlacementProcess(
                        AxisLabelPlacementOutside.All,
                        new ValueAxisLabelCustomizationTarget(command.ValueAxisKey))));

            ctx.Run(process);
        }
    }
}
