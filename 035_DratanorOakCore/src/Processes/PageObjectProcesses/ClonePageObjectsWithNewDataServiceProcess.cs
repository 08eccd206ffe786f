/*
 * Within a project, finds the data-driven page object with the given key, points it at the new
 * data service and, for tables and charts, clones it through the unique cloner with the data key
 * map applied. When ClearPageObjectData is set, the clone is not returned as is; it is filled by a
 * tabular view built from the uncloned object and the current service's data, with its data
 * dimensions remapped onto the new service's data. Every other page object comes back as visited.
 */
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Tables;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class ClonePageObjectsWithNewDataServiceProcess(PageObjectKey pageObjectKey, IUniqueCloner<IPageObject> pageObjectUniqueCloner, IUniqueKeyGenerator<StructureDimensionKey> structureDimensionKeyGenerator, IDataService newDataService, IDataService currentDataService, KeyMap dataKeyMap, bool clearPageObjectData = false)
	: IProcess<Project, Project>
{
	public IDataService CurrentDataService { get; } = currentDataService;

	public KeyMap DataKeyMap { get; } = dataKeyMap;

	public bool ClearPageObjectData { get; } = clearPageObjectData;

	public IDataService NewDataService { get; } = newDataService;

	public PageObjectKey PageObjectKey { get; } = pageObjectKey;

	public IUniqueCloner<IPageObject> PageObjectUniqueCloner { get; } = pageObjectUniqueCloner;

	public IUniqueKeyGenerator<StructureDimensionKey> StructureDimensionKeyGenerator { get; } = structureDimensionKeyGenerator;

	private ChartObject ResolveChart(ChartObject chartObject)
	{
		var clonedChart = (ChartObject) PageObjectUniqueCloner.CloneWithKeyMap(chartObject, DataKeyMap);
		if (ClearPageObjectData)
		{
			// Keeps the uncloned chart but gives it the clone's plot definition, so the tabular
			// view reads the current data through that plot definition.
			chartObject = clonedChart.Structure.PlotDefinition
				.Pipe(chartObject.Structure.WithPlotDefinition)
				.Pipe(chartObject.WithStructure);

			// The as casts give null when a service's Data is not IReadableData.
			return new ChartObjectTabular(chartObject, CurrentDataService.Data as IReadableData)
				.WithPageObjectDataDimensionsRemapped(DataKeyMap, NewDataService.Data as IReadableData)
				.Populate(clonedChart);
		}

		return clonedChart;
	}

	private TableObject ResolveTable(TableObject tableObject)
	{
		var clonedTable = (TableObject) PageObjectUniqueCloner.CloneWithKeyMap(tableObject, DataKeyMap);

		if (ClearPageObjectData)
			return new TableObjectTabular(tableObject, CurrentDataService.Data as IReadableData)
				.WithPageObjectDataDimensionsRemapped(DataKeyMap, NewDataService.Data as IReadableData)
				.Populate(clonedTable);

		return clonedTable;
	}

	public Project Resolve(Project project)
	{
		return project.VisitPageObject<IDataDrivenPageObject>(pageObject =>
		{
			// Only the object whose key matches is changed.
			if (pageObject.Key != PageObjectKey)
			{
				return pageObject;
			}

			// The data source key is switched first, so both the clone and the tabular view start
			// from an object that refers to the new service.
			pageObject = pageObject.WithDataSourceKey(NewDataService.Key);

			return pageObject switch
			{
				TableObject table => ResolveTable(table),
				ChartObject chart => ResolveChart(chart),
				_ => pageObject
			};
		});
	}
}
