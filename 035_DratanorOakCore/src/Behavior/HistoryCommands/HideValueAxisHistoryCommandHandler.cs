/*
 * Hides one value axis of a plot definition by running two processes on that definition as one
 * composite. The first sets the series line thickness to zero, and the second sets the axis label
 * placement to none. Both are scoped by targets built from the command's value axis key.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class HideValueAxisHistoryCommandHandler : IHistoryCommandHandler<HideValueAxisHistoryCommand>
	{
		public void Execute(HideValueAxisHistoryCommand command, IHistoryCommandContext ctx)
		{
			ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, CompositeProcess.Create<Core.Chart.IPlotDefinition>(
				new SetSeriesLineThicknessProcess(0.0, new SingleValueAxisCustomizationTarget(command.ValueAxisKey)),
				new SetLabelPlacementProcess(LabelPlacementNone.Instance, new ValueAxisLabelCustomizationTarget(command.ValueAxisKey)))));
		}
	}
}
