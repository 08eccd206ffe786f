/*
 * Pushes new external data, keyed by data service, into a project in two passes. First, each
 * connected data service that has an entry gets its new external data. Second, each table or chart
 * whose data source key has an entry gets its formulas recalculated by the data broker against
 * that data and is populated from the result. Everything else is left as it is.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses;

public sealed class ReplaceDataServicesDataProcess : IProcess<Project, Project>
{
    private IDataBroker _dataBroker;

    ImmutableDictionary<DataServiceKey, ExternalData> _newDatas;

    /// <summary>
    /// I want to replace the the data within the project's data service, but that does not automatically mean the the project (model) will change.
    /// </summary>
    public ReplaceDataServicesDataProcess(IDataBroker DataBroker, ImmutableDictionary<DataServiceKey, ExternalData> NewDatas)
    {
        _dataBroker = DataBroker;
        _newDatas = NewDatas;
    }


    private IDataService ResolveDataService(IDataService dataService)
    {
        // Only connected services can take external data, so other service kinds are kept even
        // when their key is in the dictionary.
        if (dataService is not IConnectedDataService connectedDataService)
        {
            return dataService;
        }

        if (!_newDatas.TryGetValue(dataService.Key, out var newData))
        {
            return dataService;
        }

        return connectedDataService.WithExternalData(newData);
    }

    public Project Resolve(Project project)
    {
        project = ProjectVisitorModule.VisitDataService(project, ResolveDataService);

        // Page objects look up the dictionary by their own data source key, so they are
        // recalculated even if the matching service is not a connected one or is missing from the
        // project.
        project = ProjectVisitorModule.VisitPageObject(project, po =>
        {
            if (po is not IDataDrivenPageObject ddpo)
            {
                return po;
            }

            if (!_newDatas.TryGetValue(ddpo.DataSourceKey, out var externalData))
            {
                return po;
            }

            IPageObject result = ddpo switch
            {
                ChartObject chart => ResolveChartObject(chart, externalData),
                TableObject table => ResolveTableObject(table, externalData),
                _ => po
            };

            return result;
        });

        return project;
    }

    TableObject ResolveTableObject(TableObject table, ExternalData externalData)
    {
        var tabularTable = new TableObjectTabular(table, externalData);

        var externalSheets = IDataBrokerExtensions.ToExternalSheets(externalData);

        var calculatedData = _dataBroker.CalculateData(table.Key, tabularTable, externalSheets, true);

        // The broker must return the same tabular wrapper kind it was given; any other result
        // throws ArgumentException instead of producing a table.
        if (calculatedData is not TableObjectTabular calculatedTabular)
        {
            throw new ArgumentException($"Expected TableObjectTabular but got {calculatedData.GetType().Name} after calculating formulas.", nameof(table));
        }

        // The recalculated tabular data fills a table built from the original table object.
        return calculatedTabular.Populate(table);
    }

    /// <summary>
    /// Follows the same steps as the table path, using the chart wrapper and a chart-type check.
    /// </summary>
    ChartObject ResolveChartObject(ChartObject chart, ExternalData externalData)
    {
        var tabularChart = new ChartObjectTabular(chart, externalData);

        var externalSheets = IDataBrokerExtensions.ToExternalSheets(externalData);

        var calculatedData = _dataBroker.CalculateData(chart.Key, tabularChart, externalSheets, true);

        if (calculatedData is not ChartObjectTabular calculatedTabular)
        {
            throw new ArgumentException($"Expected ChartObjectTabular but got {calculatedData.GetType().Name} after calculating formulas.", nameof(chart));
        }

        return calculatedTabular.Populate(chart);
    }
}
