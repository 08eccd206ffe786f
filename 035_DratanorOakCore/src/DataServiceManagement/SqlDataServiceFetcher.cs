/*
 * Connects SQL data services to the SQL data fetcher. CanFetch accepts only SqlDataService
 * instances. FetchAsync forwards that service's definition and the cancellation token and returns
 * the fetcher's task unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DataImport;

namespace Dratanor.Oak.Core.DataServiceManagement;

/// <summary>
/// Fetches an SQL data service's query through the SQL data fetcher.
/// </summary>
public sealed class SqlDataServiceFetcher(ISqlDataFetcher sqlDataFetcher) : IDataServiceFetcher
{
    private readonly ISqlDataFetcher _sqlDataFetcher = sqlDataFetcher ?? throw new ArgumentNullException(nameof(sqlDataFetcher));

    public bool CanFetch(IConnectedDataService dataService) => dataService is SqlDataService;

    /// <summary>
    /// The cast is unchecked, so CanFetch must pass first; any other service type throws
    /// InvalidCastException.
    /// </summary>
    public Task<ExternalData> FetchAsync(IConnectedDataService dataService, CancellationToken cancellationToken)
        => _sqlDataFetcher.FetchAsync(((SqlDataService)dataService).Definition, cancellationToken);
}
