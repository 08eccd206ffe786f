using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Serializable.Immutability;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes.DataProcesses;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses;

/// <summary>
/// Using based on assumptions that the xlsb will/should not change.
/// </summary>
public sealed class SetNewDataOnDataServiceProcess : IProcess<Project, Project>
{
    private readonly EmbeddedData _data;
    private readonly DataServiceKey _dataServiceKey;
    private readonly IUniqueCloner<IPageObject> _pageObjectUniqueCloner;
    private readonly IUniqueKeyGenerator<StructureDimensionKey> _structureDimensionKeyGenerator;
    private readonly ImmutableByteArray _xlsb;
    private readonly ProjectInspection _projectInspection = new();

    public SetNewDataOnDataServiceProcess(
        DataServiceKey dataServiceKey,
        ImmutableByteArray xlsb,
        EmbeddedData data,
        IUniqueCloner<IPageObject> pageObjectUniqueCloner,
        IUniqueKeyGenerator<StructureDimensionKey> structureDimensionKeyGenerator)
    {
        _dataServiceKey = dataServiceKey;
        _xlsb = xlsb;
        _data = data;
        _pageObjectUniqueCloner = pageObjectUniqueCloner;
        _structureDimensionKeyGenerator = structureDimensionKeyGenerator;
    }

    /// <summary>
    /// Puts the new data on the service and stores the xlsb bytes as the editor data.
    /// </summary>
    private EmbeddedDataService Resolve(EmbeddedDataService dataService)
    {
        // Since the field is typed EmbeddedData, this only fails when the data is null.
        if (_data is not EmbeddedData newData)
        {
            throw new InvalidOperationException($"The data was in an unexpected data format. Expected: [{typeof(EmbeddedData)}]. " +
                                                $"Actual: [{_data?.GetType()}]");
        }

        dataService = dataService.WithData(newData);
        dataService = dataService.WithEditorData(new ExcelDataServiceEditorData(_xlsb));

        return dataService;
    }

    /// <summary>
    /// Summary of the comment below: swap the data, then clone the affected page objects with data
    /// keys remapped from the old data to the new.
    /// </summary>
    public Project Resolve(Project project)
    {
        // I want to replace the the data within the project's data service, but that does not automatically mean the the project (model) will change.
        // If the structure of the data, when parsing it, does not change then the project would be "the same" as before and there's nothing more to do.
        // But if the new data does not fit the structure of the old data, there will be DataKeys (ex: "y2019")
        // present in the project's Amount cells, for example, that are no longer present in the new data.
        // This means that that the project's structure is left hanging, or "dangling", as almost all tables/charts that use the
        // project's data service does not have the same data available anymore.
        // To mitigate this ("dangling" structure) we need to replace all pageobjects that uses the data service and also replace the
        // DataKeys in the structure with the DataKeys that are present in the new data. This could be a complex process depending on how
        // extensively the structure have been used (datakeys present in Amount cells, datakeys present in formulae).
        // Another approach is to simply do a "RemapDataKeys" *and* replace the data on the data service.

        // But lets try the simplest approach. Just replace the data on the data service and see how it goes.
        // This approach could also mean an automatic "RemapDataKeys" and replace the pageobjects that uses the data service in question.
        // As that would simply eliminate any dangling structure.

        IDataDrivenPageObject? pageObject = _projectInspection.FindDataDrivenPageObject(project, _dataServiceKey);

        // If no page object uses this service, the data is not replaced at all.
        if (pageObject is null)
        {
            return project;
        }

        EmbeddedData? currentData = null;
        EmbeddedDataService? oldDataService = null;
        EmbeddedDataService? newDataService = null;

        // Only the embedded service with the matching key is replaced. The old service and its
        // data are kept so the keys can be mapped.
        project = ProjectVisitorModule.VisitDataService<EmbeddedDataService>(project, x =>
        {
            if (x.Key != _dataServiceKey)
            {
                return x;
            }

            oldDataService = x;
            currentData = x.Data;

            newDataService = Resolve(x);

            return newDataService;
        });

        // Stops here if no embedded service with this key was found, so there is nothing to remap.
        if (currentData is null || oldDataService is null || newDataService is null)
        {
            return project;
        }

        var currentRawData = currentData.ToRawData();
        var newRawData = _data.ToRawData();

        // Maps old data keys to matching keys in the new data, so page objects can follow the new
        // structure.
        KeyMap dataKeyMap = DataConnectionModule.CreateDataKeyMap(currentRawData, newRawData);

        // Only the one data-driven page object found above is used as the clone source.
        ClonePageObjectsWithNewDataServiceProcess clonePageObjects = new ClonePageObjectsWithNewDataServiceProcess(pageObject.Key, _pageObjectUniqueCloner, _structureDimensionKeyGenerator, newDataService, oldDataService, dataKeyMap, false);
        project = clonePageObjects.Resolve(project);

        return project;
    }
}
