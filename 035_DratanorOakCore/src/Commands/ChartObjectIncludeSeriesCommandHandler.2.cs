/*
 * Shows hidden series again in a chart. It looks up the chart's current result by page object key,
 * asks that result's structure for a version with the given series keys unhidden, and runs a
 * process that stores this structure on the chart. If no chart result exists for the key, no
 * process runs.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Analytics;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("38f499b6-9327-401b-89f9-98076e762467")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ChartObjectIncludeSeriesCommand, ICommandContext>))]
[RequiredLicenseCapability(LicenseCapability.Edit)]
public sealed class ChartObjectIncludeSeriesCommandHandler : ICommandHandler<ChartObjectIncludeSeriesCommand, ICommandContext>
{
	private IResultInspector resultInspector;
	public ChartObjectIncludeSeriesCommandHandler(IResultInspector ResultInspector)
	{
		resultInspector = ResultInspector;
	}

	public void Execute(ChartObjectIncludeSeriesCommand command, ICommandContext commandContext)
	{
		var chartResult = resultInspector.FindPageObjectResult<ChartObjectResult>(command.PageObjectKey);
		if (chartResult == null)
		{
			return;
		}

		// The structure returned here, not chartResult.Structure, is what gets passed to
		// SetChartStructureProcess and stored.
		var changedChart = chartResult.Structure.UnhideSeries(command.SeriesKeys);

		commandContext.Run(new ChangePageObjectProcess<ChartObject>(command.PageObjectKey, new Processes.PageObjectProcesses.SetChartStructureProcess(changedChart)));
	}
}
