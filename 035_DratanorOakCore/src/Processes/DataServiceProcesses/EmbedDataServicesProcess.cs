/*
 * Moves the data of chosen data services into the page objects that read them, then detaches those
 * services. Resolve first looks up each requested key in the unchanged project. It then visits
 * every data-driven page object and turns each table or chart whose source is in that map, and
 * whose service data is readable, into one holding embedded data with an empty source key. Last,
 * it visits the data services, and RemoveDataService yields null for each one in the map.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses;

public sealed class EmbedDataServicesProcess : IProcess<Project, Project>
{
    private readonly ImmutableHashSet<DataServiceKey> _keys_;
    private readonly IProjectInspection _projectInspection_;

    public EmbedDataServicesProcess(ImmutableHashSet<DataServiceKey> DataServiceKeys,
        IProjectInspection projectInspection)
    {
        _keys_ = DataServiceKeys;
        _projectInspection_ = projectInspection;
    }

    /// <summary>
    /// Returns null for a service whose key is in the map, and the service itself for any other.
    /// </summary>
    private static IDataService? RemoveDataService(
        ImmutableDictionary<DataServiceKey, IDataService> dataServiceMap,
        IDataService dataService)
    {
        if (dataServiceMap.ContainsKey(dataService.Key))
        {
            return null;
        }

        return dataService;
    }

    private static IDataDrivenPageObject EmbedPageObject(
        ImmutableDictionary<DataServiceKey, IDataService> dataServiceMap,
        IDataDrivenPageObject pageObject)
    {
        if (!dataServiceMap.TryGetValue(pageObject.DataSourceKey, out IDataService? dataService))
        {
            return pageObject; //The data service is not to be embedded
        }

        switch (dataService.Data)
        {
            case IReadableData data:
            {
                TabularIDataWrapper dataWrapper = new TabularIDataWrapper(data);

                EmbeddedOverridableData pageObjectData;

                switch (pageObject)
                {
                    case TableObject pageObjectAsTable:
                    {
                        TableObjectTabular tableTabular =
                            new TableObjectTabular(pageObjectAsTable, data);

                        // The rewriter receives the tabular view and the wrapped service data; its
                        // result is cast back, so it must return a TableObjectTabular or the cast
                        // throws InvalidCastException.
                        tableTabular = (TableObjectTabular)FormulaRewriter.RewriteSheetReferenceWithConstant(
                            tableTabular, "", dataWrapper);

                        pageObjectData = tableTabular.PageObjectData;

                        // The embedded data is the page object's current data extended with the
                        // service data, with the row and column exclude flags passed along, then
                        // sorted by the tabular view.
                        pageObjectData =
                            pageObjectData
                                .ExpandWith(data, tableTabular.HasRowExclude,
                                    tableTabular.HasColumnExclude)
                                .SortBy(tableTabular);

                        break;
                    }
                    case ChartObject pageObjectAsChart:
                    {
                        ChartObjectTabular chartTabular =
                            new ChartObjectTabular(pageObjectAsChart, data);

                        chartTabular = (ChartObjectTabular)FormulaRewriter.RewriteSheetReferenceWithConstant(
                            chartTabular, "", dataWrapper);

                        pageObjectData = chartTabular.PageObjectData;

                        pageObjectData =
                            pageObjectData
                                .ExpandWith(data, chartTabular.HasRowExclude,
                                    chartTabular.HasColumnExclude)
                                .SortBy(chartTabular);
                        break;
                    }
                    // Page objects other than tables and charts keep their data and their source
                    // key.
                    default:
                        return pageObject;
                }

                // Setting the source key to DataServiceKey.Empty leaves the page object no longer
                // pointing at the service whose data it now carries.
                return pageObject.WithData(pageObjectData)
                    .WithDataSourceKey(DataServiceKey.Empty);
            }
        }

        // Reached when the service data is not IReadableData; the page object keeps its data and
        // its source key.
        return pageObject;
    }

    public Project Resolve(Project project)
    {
        ImmutableDictionary<DataServiceKey, IDataService> dataServiceMap =
            _keys_.Select(x =>
                {
                    IDataService? service = _projectInspection_.FindDataService(project, x);
                    return (key: x, service);
                })
                .Where(x => x.service is not null)
                .ToImmutableDictionary(x => x.key, x => x.service!);

        project = ProjectVisitorModule.VisitPageObject<IDataDrivenPageObject>(project,
            x => EmbedPageObject(dataServiceMap, x));

        project = ProjectVisitorModule.VisitDataService(project, x => RemoveDataService(dataServiceMap, x));

        return project;
    }
}
