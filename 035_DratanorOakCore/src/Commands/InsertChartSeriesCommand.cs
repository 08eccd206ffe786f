/*
 * Inserts new series into a chart page object. Execute finds the chart result and returns silently
 * if there is none. It creates new series definitions, each with fresh series and data keys,
 * grouped by insertion point. It adds their data keys to the chart's data service along the series
 * direction and derives the new chart structure. Both changes run together as one composite
 * project process.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Tables.Dimensions;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Immutable request holding the series keys at which to insert, the target chart, and the ordering
/// passed to InsertChartSeriesProcess.
/// </summary>
public sealed class InsertChartSeriesCommand
{
	public InsertChartSeriesCommand(
		ImmutableArray<SeriesKey> insertionPoints,
		PageObjectKey chartObjectKey,
		Ordering ordering
	)
	{
		InsertionPoints = insertionPoints;
		ChartObjectKey = chartObjectKey;
		Ordering = ordering;
	}

	public PageObjectKey ChartObjectKey { get; }
	public ImmutableArray<SeriesKey> InsertionPoints { get; }
	
	public Ordering Ordering { get; }
}

/// <summary>
/// Calculates the affected series of a plot children table and passes it to the process which modifies the plot.
/// </summary>
[VisualizeProgress]
[TrackMetric("952bf012-65c8-49df-a2dc-ab7ed915fb42")]
[RequiredLicenseCapability(LicenseCapability.Create)]
[AutoRegister(
	LifestyleType.Scoped, typeof(ICommandHandlerBase<InsertChartSeriesCommand, ICommandContext>)
)]
public sealed class InsertChartSeriesCommandHandler(
		IUniqueKeyGenerator<DataDimensionKey> dataKeyGenerator,
		IUniqueKeyGenerator<SeriesKey> seriesKeyGenerator,
		IResultInspector resultInspector,
		IDataBroker dataBroker
	) : ICommandHandler<InsertChartSeriesCommand, ICommandContext>
{
	private readonly IUniqueKeyGenerator<DataDimensionKey> _dataKeyGenerator =
		dataKeyGenerator ?? throw new ArgumentNullException(nameof(dataKeyGenerator));
	private readonly IResultInspector _resultInspector =
		resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
	private readonly IUniqueKeyGenerator<SeriesKey> _seriesKeyGenerator =
		seriesKeyGenerator ?? throw new ArgumentNullException(nameof(seriesKeyGenerator));
	private readonly IDataBroker _dataBroker =
		dataBroker ?? throw new ArgumentNullException(nameof(dataBroker));
	
	public void Execute(InsertChartSeriesCommand command, ICommandContext ctx)
	{
		var chartObjectKey = command.ChartObjectKey;
		var insertionPoints = command.InsertionPoints;
		var ordering = command.Ordering;
		var chartResult = _resultInspector.FindPageObjectResult<ChartObjectResult>(chartObjectKey);
		
		if (chartResult == null)
			return;

		var chartStructure = chartResult.Structure;
			
		// Each occurrence of an insertion point yields one new series. For example, points [S, S,
		// T] give {S: [s1, s2], T: [s3]}. Every new series is bound to the key of the first value
		// axis setting, and First throws if the plot has none.
		var newSeries = insertionPoints
			.GroupBy(x => x, _ => SeriesDefinition.Create(
				_seriesKeyGenerator.GetNext(),
				chartStructure.PlotDefinition.ValueAxisSettings.First().Key,
				_dataKeyGenerator.GetNext()
			))
			.ToImmutableDictionary(x => x.Key, x => x.ToImmutableArray());
			
		// Flattens every new series' data key across all groups so they can be added in one step.
		var dataKeys = newSeries
			.SelectMany(x => x.Value.Select(s => s.DataKey))
			.ToImmutableArray();
		
		// Unlike category insertion, the new data keys lie along SeriesDirection itself, not its
		// opposite.
		var changeDataServiceProcess = new InsertDataKeysToDataServiceProcess(
			dataKeys,
			chartStructure.SeriesDirection
		) ;

		// Resolve computes the new structure right away from the current snapshot, not through
		// ctx.
		var newChartStructure = new InsertChartSeriesProcess(newSeries, ordering)
			.Resolve(chartStructure);

		// The data-service change and the structure change for the chart are combined, so one Run
		// applies both.
		var changeChartObjectProcess = CompositeProjectProcess.Create(
			new ChangeDataServiceForPageObjectProcess<Dratanor.Data.DataServices.IDataService>(
				chartObjectKey, changeDataServiceProcess
			),
			new ChangeChartStructureProcess(chartObjectKey, newChartStructure)
		);

		ctx.Run(changeChartObjectProcess);
	}
}
