/*
 * Connects Excel data services to the Excel data fetcher. CanFetch accepts only ExcelDataService
 * instances. FetchAsync passes that service's definition and the cancellation token through
 * unchanged and returns the fetcher's task as is.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DataImport;

namespace Dratanor.Oak.Core.DataServiceManagement;

/// <summary>
/// Fetches an Excel data service's range through the Excel data fetcher.
/// </summary>
public sealed class ExcelDataServiceFetcher(IExcelDataFetcher excelDataFetcher) : IDataServiceFetcher
{
    private readonly IExcelDataFetcher _excelDataFetcher = excelDataFetcher ?? throw new ArgumentNullException(nameof(excelDataFetcher));

    public bool CanFetch(IConnectedDataService dataService) => dataService is ExcelDataService;

    /// <summary>
    /// The unchecked cast needs CanFetch to be true first; any other service type throws
    /// InvalidCastException.
    /// </summary>
    public Task<ExternalData> FetchAsync(IConnectedDataService dataService, CancellationToken cancellationToken)
        => _excelDataFetcher.FetchAsync(((ExcelDataService)dataService).Definition, cancellationToken);
}
