/*
 * Removes the given series from a chart legend. The handler builds a legend-series deletion
 * process and runs it through a page-object change process typed to ChartLegendObject and
 * addressed by the command's page object key, so the deletion is applied to that one legend
 * object.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Behavior.Commands
{
	public sealed class DeleteLegendSeriesCommand
	{
		public DeleteLegendSeriesCommand(PageObjectKey pageObjectKey, ImmutableArray<SeriesKey> seriesKeys)
		{
			PageObjectKey = pageObjectKey;
			SeriesKeys = seriesKeys;
		}

		public PageObjectKey PageObjectKey { get; }
		public ImmutableArray<SeriesKey> SeriesKeys { get; }
	}

	[Analytics.TrackMetric("508aa46e-5ff9-4813-a1c0-2289acf08684"), VisualizeProgress]
	public sealed class DeleteLegendSeriesCommandHandler : ICommandHandler<DeleteLegendSeriesCommand, ICommandContext>
	{
		public void Execute(DeleteLegendSeriesCommand command, ICommandContext ctx)
		{
			var process = new DeleteLegendSeriesProcess(command.SeriesKeys);
			ctx.Run(new ChangePageObjectProcess<ChartLegendObject>(command.PageObjectKey, process));
		}
	}
}
