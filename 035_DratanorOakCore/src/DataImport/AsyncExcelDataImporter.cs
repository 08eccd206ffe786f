using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Dratanor.Oak.Core.DataImport
{
    /// <summary>
    /// Adapts the Excel fetcher to the import interface, turning a raw fetch result into dense data
    /// stamped with the UTC time of retrieval.
    /// </summary>
    public sealed class AsyncExcelDataImporter
        : IAsyncExcelDataImporter
    {
        private readonly IExcelDataFetcher _excelDataFetcher;

        public AsyncExcelDataImporter(IExcelDataFetcher excelDataFetcher)
        {
            _excelDataFetcher = excelDataFetcher;
        }

        public async Task<ExternalData> FetchAsync(IExcelImportDefinition definition, CancellationToken cancellationToken)
        {
            ExcelFetchRequest request = new ExcelFetchRequest(definition, FetchResultAction.Report);

            ExcelFetchResult rawResults = await _excelDataFetcher.FetchAsync(request, cancellationToken);

            // The timestamp is taken after the fetch completes, so it marks when the data arrived,
            // not when the request started.
            return new ExternalData(rawResults.Data.ToDenseDataStorage(), DateTime.UtcNow);
        }
    }
}
