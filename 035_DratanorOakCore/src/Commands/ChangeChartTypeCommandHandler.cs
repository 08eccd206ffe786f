/*
 * Changes a chart on a page to another plot type. It converts the chart's current result into a
 * new structure, applies that structure, and then repositions series labels for the new plot
 * definition. Before the conversion it records the old plot definition and the visible category
 * count, because the radar warning check needs them after the change has run. A warning is pushed
 * only when a radar chart with more than one visible category becomes a pie or donut chart.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Services;

namespace Dratanor.Oak.Core.Commands;

[RequiredLicenseCapability(WebApi.Models.LicenseCapability.Edit)]
public sealed class ChangeChartTypeCommandHandler : ICommandHandler<ChangeChartTypeCommand, ICommandContext>
{
	private readonly IChartObjectConverterFactory _chartObjectConverterFactory;
	private readonly IAppNotificationSource _notificationSource;
	private readonly IResultInspector _resultInspector;

	public ChangeChartTypeCommandHandler(
		IChartObjectConverterFactory chartObjectConverterFactory,
		IResultInspector resultInspector,
		IAppNotificationSource notificationSource)
	{
		_chartObjectConverterFactory = chartObjectConverterFactory
			?? throw new ArgumentNullException(nameof(chartObjectConverterFactory));
		_resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
		_notificationSource = notificationSource ?? throw new ArgumentNullException(nameof(notificationSource));
	}

	public void Execute(ChangeChartTypeCommand command, ICommandContext ctx)
	{
		// Throws when the page object has no chart result, so nothing is converted or run for a
		// key that is not a chart.
		var chartObjectResult = _resultInspector.FindPageObjectResult<ChartObjectResult>(command.PageObjectKey)
			?? throw new InvalidOperationException();
		var oldPlotDefinition = chartObjectResult.ChartObject.Structure.PlotDefinition;
		var oldVisibleCategoryCount = chartObjectResult.Structure.Categories.VisibleCategories().Count();
		var newStructure = _chartObjectConverterFactory.Convert(
			chartObjectResult,
			plotType: command.PlotType
		);
		var process = new ChangeChartStructureProcess(
			command.PageObjectKey,
			newStructure
		);

		ctx.Run(process);

		// Runs only after the structure change and is keyed by the new plot definition, not the
		// old one.
		ctx.Run(new RepositionSeriesLabelProcess(newStructure.PlotDefinition.Key));
		WarnIfRadarToPieDropsCategories(oldPlotDefinition, oldVisibleCategoryCount, command);
	}

	private void WarnIfRadarToPieDropsCategories(
		IPlotDefinition oldPlotDefinition,
		int oldVisibleCategoryCount,
		ChangeChartTypeCommand command)
	{
		if (oldPlotDefinition is not RadarPlotDefinition)
		{
			return;
		}

		var isNewTargetPieOrDonut = command.PlotType is
			PlotType.Pie or
			PlotType.Donut;

		if (!isNewTargetPieOrDonut)
		{
			return;
		}

		// Example: a radar chart with three visible categories converted to Donut passes all
		// checks and warns about a donut chart, while one with a single category returns without a
		// warning.
		var hasCategories = oldVisibleCategoryCount > 1;

		if (!hasCategories)
		{
			return;
		}

		var chartTypeText = command.PlotType == PlotType.Donut
			? "donut chart"
			: "pie chart";

		// The notification id embeds the page object key, so it differs from chart to chart.
		_notificationSource.Push(new AppNotification(
			$"Converting a radar chart to a {chartTypeText} keeps only each series' first category " +
				"value; the other categories are not shown.",
			AppNotificationType.Warning,
			FunctionalList<IAppNotificationCommand>.Empty,
			$"chart-type-radar-to-pie-warning-{command.PageObjectKey}"
		));
	}
}
