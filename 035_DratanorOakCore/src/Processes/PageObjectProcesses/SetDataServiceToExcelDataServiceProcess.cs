/*
 * Sets one data-driven page object in a Project to read from a new Excel data service. Resolve
 * visits every IDataDrivenPageObject and leaves all of them unchanged except the one whose key
 * matches. That one gets the new data source key. If it is a table or chart, its structure is then
 * baked against the current data service's readable data, and the object is cloned through
 * DataKeyMap.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetDataServiceToExcelDataServiceProcess : IProcess<Project, Project> {
	public SetDataServiceToExcelDataServiceProcess(PageObjectKey pageObjectKey, IUniqueCloner<IPageObject> pageObjectUniqueCloner, IUniqueKeyGenerator<StructureDimensionKey> structureDimensionKeyGenerator, ExcelDataService newDataService, IDataService currentDataService, KeyMap dataKeyMap) {
		PageObjectKey = pageObjectKey;
		PageObjectUniqueCloner = pageObjectUniqueCloner;
		StructureDimensionKeyGenerator = structureDimensionKeyGenerator;
		NewDataService = newDataService;
		CurrentDataService = currentDataService;
		DataKeyMap = dataKeyMap;
	}

	public IDataService CurrentDataService { get; }
	public KeyMap DataKeyMap { get; }
	public ExcelDataService NewDataService { get; }
	public PageObjectKey PageObjectKey { get; }
	public IUniqueCloner<IPageObject> PageObjectUniqueCloner { get; }
	public IUniqueKeyGenerator<StructureDimensionKey> StructureDimensionKeyGenerator { get; }

	/// <summary>
	/// The snapshot reads CurrentDataService directly, not the data source key just set. If that
	/// service's data is not IReadableData, the chart comes back with only its source key changed.
	/// </summary>
	private IDataDrivenPageObject Resolve(ChartObject chartObject) {
		if (CurrentDataService.Data is not IReadableData currentData) {
			return chartObject;
		}
		var structure = chartObject.Structure;
		var pipelineData = new PipelineData(currentData);
		var snapshot = structure.GetSnapshot(pipelineData);
		var bakedStructure = snapshot.Bake();
		chartObject = chartObject.WithStructure(bakedStructure);
		// Cloning runs after the baked structure is set, so the clone made with DataKeyMap carries
		// the baked structure.
		return (ChartObject)PageObjectUniqueCloner.CloneWithKeyMap(chartObject, DataKeyMap);
	}
	/// <summary>
	/// Same as the chart path, but a table is also skipped unless its structure is a concrete
	/// Structure. Its snapshot also takes the table's kind and localization info.
	/// </summary>
	private IDataDrivenPageObject Resolve(TableObject tableObject) {
		if (tableObject.Structure is not Structure structure) {
			return tableObject;
		}
		if (CurrentDataService.Data is not IReadableData currentData) {
			return tableObject;
		}
		var pipelineData = new PipelineData(currentData);
		structure = structure.ToSnapshot(pipelineData, tableObject.Kind, tableObject.LocalizationInfo).Bake();
		tableObject = tableObject.WithStructure(structure);
		return (TableObject)PageObjectUniqueCloner.CloneWithKeyMap(tableObject, DataKeyMap);
	}

	/// <summary>
	/// Objects of other data-driven types still get the new data source key but no structure
	/// change.
	/// </summary>
	public Project Resolve(Project project) {
		return project.VisitPageObject<IDataDrivenPageObject>(PageObject =>
			PageObject.Key == PageObjectKey
			? PageObject
				.WithDataSourceKey(NewDataService.Key)
				.Pipe(pageObject => pageObject switch {
					TableObject tableObject => Resolve(tableObject),
					ChartObject chartObject => Resolve(chartObject),
					_ => pageObject
				})
			: PageObject
		);
	}
}
