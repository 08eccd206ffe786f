/*
 * Inserts new categories into a chart page object. Execute finds the chart result and returns
 * silently if there is none. It creates new category definitions, each with fresh structure and
 * data keys, grouped by insertion point. It adds their data keys to the chart's data service on
 * the axis opposite the series direction and derives the new chart structure from the current one.
 * Both changes run together through the context as one composite project process.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Tables.Dimensions;
using Dratanor.WebApi.Models;
using Ordering = Dratanor.Oak.Core.Tables.Dimensions.Ordering;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Immutable request holding the category insertion points, the target chart, and the ordering
/// passed to InsertChartCategoriesProcess.
/// </summary>
public sealed class InsertChartCategoryCommand
{
	public InsertChartCategoryCommand(
		ImmutableArray<StructureDimensionKey> insertionPoints,
		PageObjectKey chartObjectKey,
		Ordering ordering
	)
	{
		InsertionPoints = insertionPoints;
		ChartObjectKey = chartObjectKey;
		Ordering = ordering;
	}

	public PageObjectKey ChartObjectKey { get; }
	public ImmutableArray<StructureDimensionKey> InsertionPoints { get; }
	
	public Ordering Ordering { get; }
}

[VisualizeProgress]
[TrackMetric("67b274b3-8ba3-43da-9f55-8ff9344286c6")]
[RequiredLicenseCapability(LicenseCapability.Create)]
[AutoRegister(
	LifestyleType.Scoped, typeof(ICommandHandlerBase<InsertChartCategoryCommand, ICommandContext>)
)]
public sealed class InsertChartCategoryCommandHandler(
	IUniqueKeyGenerator<DataDimensionKey> dataKeyGenerator,
	IUniqueKeyGenerator<StructureDimensionKey> structureKeyGenerator,
	IResultInspector resultInspector,
	CalcEngine.IDataBroker dataBroker
) : ICommandHandler<InsertChartCategoryCommand, ICommandContext>
{
	private readonly IUniqueKeyGenerator<DataDimensionKey> _dataKeyGenerator =
		dataKeyGenerator ?? throw new ArgumentNullException(nameof(dataKeyGenerator));
	private readonly IResultInspector _resultInspector =
		resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
	private readonly IUniqueKeyGenerator<StructureDimensionKey> _structureKeyGenerator =
		structureKeyGenerator ?? throw new ArgumentNullException(nameof(structureKeyGenerator));
	private readonly CalcEngine.IDataBroker _dataBroker =
		dataBroker ?? throw new ArgumentNullException(nameof(dataBroker));
	
	public void Execute(InsertChartCategoryCommand command, ICommandContext ctx)
	{
		var chartObjectKey = command.ChartObjectKey;
		var insertionPoints = command.InsertionPoints;
		var ordering = command.Ordering;
		var chartResult = _resultInspector.FindPageObjectResult<ChartObjectResult>(chartObjectKey);
		
		if (chartResult == null)
			return;

		var chartStructure = chartResult.Structure;
			
		// Grouping by the insertion point itself gives one new category per occurrence. For
		// example, points [P, P, Q] give {P: [c1, c2], Q: [c3]}. Each element draws one structure
		// key and one data key as ToImmutableDictionary enumerates the groups.
		var newCategories = insertionPoints
			.GroupBy(x => x, _ => ChartCategoryDefinition.Create(_structureKeyGenerator.GetNext(), _dataKeyGenerator.GetNext()))
			.ToImmutableDictionary(x => x.Key, x => x.ToImmutableArray());
			
		// Flattens every new category's data key across all groups so they can be added in one
		// step.
		var dataKeys = newCategories
			.SelectMany(x => x.Value.Select(c => c.DataKey))
			.ToImmutableArray();
		
		// Categories run across the series, so their data keys go in the opposite direction of
		// SeriesDirection.
		var changeDataServiceProcess = new InsertDataKeysToDataServiceProcess(
			dataKeys,
			chartStructure.SeriesDirection.Opposite()
		) ;

		// Resolve computes the new structure right away from the current snapshot, not through
		// ctx.
		var newChartStructure = new InsertChartCategoriesProcess(newCategories, ordering)
			.Resolve(chartStructure);

		// The data-service change and the structure change for the same chart are bundled, so one
		// Run applies both.
		var changeChartObjectProcess = CompositeProjectProcess.Create(
			new ChangeDataServiceForPageObjectProcess<Dratanor.Data.DataServices.IDataService>(
				chartObjectKey, changeDataServiceProcess
			),
			new ChangeChartStructureProcess(chartObjectKey, newChartStructure)
		);

		ctx.Run(changeChartObjectProcess);
	}
}
