/*
 * Finds which of a project's data services are used by data-driven page objects, and decides
 * whether fetched data should replace a service's current data. Usage is matched through the page
 * objects' data source keys. Data is counted as new only when it differs from the current data and
 * has a later timestamp.
 */
using System.Collections.Immutable;
using System.Linq;

using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.DataServiceManagement.Modules;

public static class DataServiceModule
{
    public static ImmutableArray<IDataService> GetDataServicesInUse(Project project)
    {
        var inspection = new ProjectInspection();
        // A set is used so that several page objects sharing one key match that service only once.
        var dataSourceKeys = inspection.FindPageObjects<IDataDrivenPageObject>(project)
            .Select(x => x.DataSourceKey)
            .ToImmutableHashSet();

        return project.DataServices.Where(x => dataSourceKeys.Contains(x.Key))
            .ToImmutableArray();
    }

    /// <summary>
    /// Both tests must pass. Data that differs but has the same or an older timestamp returns
    /// false, and so does equal data with a newer timestamp.
    /// </summary>
    public static bool IsNewDataAvailable(IConnectedDataServiceResult currentResult, ExternalData newData)
    {
        var currentData = currentResult.ConnectedDataService.GetExternalData();

        return !IsDataEqual(currentData, newData) && IsDataNewer(newData, currentData);
    }

    private static bool IsDataEqual(ExternalData first, ExternalData second)
    {
        return first.IsDataEqual(second);
    }

    private static bool IsDataNewer(ExternalData data, ExternalData other)
    {
        return data.Timestamp > other.Timestamp;
    }
}
