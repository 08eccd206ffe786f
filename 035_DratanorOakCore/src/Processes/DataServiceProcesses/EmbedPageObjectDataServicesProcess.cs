/*
 * Embeds data for a chosen set of page objects instead of a chosen set of services. Resolve groups
 * every data-driven page object by its source key, marking each as selected or not. It then looks
 * up the services that have at least one selected user, skipping missing and empty ones. Selected
 * tables and charts reading those services receive embedded data and an empty source key. A
 * service is dropped only when every page object that used it was selected.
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

public sealed class EmbedPageObjectDataServicesProcess : IProcess<Project, Project>
{
    private readonly ImmutableHashSet<PageObjectKey> _keys_;
    private readonly IProjectInspection _projectInspection_;

    public EmbedPageObjectDataServicesProcess(ImmutableHashSet<PageObjectKey> pageObjectKeys,
        IProjectInspection projectInspection)
    {
        _keys_ = pageObjectKeys;
        _projectInspection_ = projectInspection;
    }

    private static IDataService? RemoveDataService(IDataService dataService,
        ImmutableDictionary<DataServiceKey, IEnumerable<(IDataDrivenPageObject, bool)>>
            embeddingMap)
    {
        // Services that no data-driven page object referenced are not in the map and are kept.
        if (!embeddingMap.TryGetValue(dataService.Key,
            out IEnumerable<(IDataDrivenPageObject, bool)>? pageObjects))
        {
            return dataService;
        }

        // GroupBy never yields an empty group, so this is true only when every user of the service
        // was selected. Example: service S read by selected T1 and unselected T2 gives [(T1,
        // true), (T2, false)], so T1 is embedded but S stays for T2.
        if (pageObjects.All(x => x.Item2))
        {
            return null;
        }

        return dataService;
    }

    private static IDataDrivenPageObject EmbedPageObject(
        ImmutableHashSet<PageObjectKey> pageObjectKeys,
        IDataDrivenPageObject pageObject,
        ImmutableDictionary<DataServiceKey, IDataService> removedDataServices)
    {
        // Unselected page objects stay linked to their service even when that service is being
        // embedded for others.
        if (!pageObjectKeys.Contains(pageObject.Key))
        {
            return pageObject;
        }

        if (!removedDataServices.TryGetValue(pageObject.DataSourceKey,
            out IDataService? dataService))
        {
            return pageObject; //The data service is not to be embedded
        }

        if (dataService.Data is not IReadableData data)
        {
            return pageObject;
        }

        TabularIDataWrapper dataWrapper = new TabularIDataWrapper(data);

        EmbeddedOverridableData pageObjectData;

        switch (pageObject)
        {
            case TableObject pageObjectAsTable:
            {
                TableObjectTabular tableTabular = new TableObjectTabular(pageObjectAsTable, data);

                tableTabular = (TableObjectTabular)FormulaRewriter.RewriteSheetReferenceWithConstant(tableTabular, "",
                    dataWrapper);

                pageObjectData = tableTabular.PageObjectData;

                pageObjectData =
                    pageObjectData
                        .ExpandWith(data, tableTabular.HasRowExclude, tableTabular.HasColumnExclude)
                        .SortBy(tableTabular);

                // Unlike EmbedDataServicesProcess, the updated table is wrapped again without
                // source data, its excludes are cleared and Populate is applied from the original
                // table before the source key is emptied.
                return new TableObjectTabular(pageObjectAsTable.WithData(pageObjectData), null)
                    .ClearExcludes().Populate(pageObjectAsTable)
                    .WithDataSourceKey(DataServiceKey.Empty);
            }
            case ChartObject pageObjectAsChart:
            {
                ChartObjectTabular chartTabular = new ChartObjectTabular(pageObjectAsChart, data);

                chartTabular = (ChartObjectTabular)FormulaRewriter.RewriteSheetReferenceWithConstant(chartTabular, "",
                    dataWrapper);

                pageObjectData = chartTabular.PageObjectData;

                pageObjectData =
                    pageObjectData
                        .ExpandWith(data, chartTabular.HasRowExclude,
                            chartTabular.HasColumnExclude)
                        .SortBy(chartTabular);

                return new ChartObjectTabular(pageObjectAsChart.WithData(pageObjectData), null)
                    .ClearExcludes().Populate(pageObjectAsChart)
                    .WithDataSourceKey(DataServiceKey.Empty);
            }
            default:
                return pageObject;
        }
    }

    public Project Resolve(Project project)
    {
        IEnumerable<IDataDrivenPageObject> pageObjects =
            _projectInspection_.FindPageObjects<IDataDrivenPageObject>(project);

        // Built from the project before any change, so the selection flags reflect the original
        // source keys. After embedding, selected page objects carry DataServiceKey.Empty and would
        // no longer group with their service.
        ImmutableDictionary<DataServiceKey, IEnumerable<(IDataDrivenPageObject, bool)>> embeddingMap =
            pageObjects
                .Select(x => (x, _keys_.Contains(x.Key)))
                .GroupBy(x => x.x.DataSourceKey)
                .ToImmutableDictionary(x => x.Key, x => x.AsEnumerable());

        ImmutableDictionary<DataServiceKey, IDataService> toEmbedAndAdd =
            embeddingMap
                .Where(x => x.Value.Any(a => a.Item2)) //At least one page object is selected
                .Select(x => _projectInspection_.FindDataService(project, x.Key)!)
                .Where(x => x is not null and not EmptyDataService)
                .ToImmutableDictionary(x => x.Key, x => x);

        project = ProjectVisitorModule.VisitPageObject<IDataDrivenPageObject>(project,
            x => EmbedPageObject(_keys_, x, toEmbedAndAdd));

        project = ProjectVisitorModule.VisitDataService(project,
            x => RemoveDataService(x, embeddingMap));

        return project;
    }
}
