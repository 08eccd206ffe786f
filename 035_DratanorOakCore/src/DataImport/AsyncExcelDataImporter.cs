/*
 * Implements the asynchronous Excel import interface by handing each request to the injected
 * fetcher, with the definition and cancellation token passed through unchanged.
 */
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Dratanor.Oak.Core.DataImport
{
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
            // Because of the await, a fault or cancellation from the fetcher surfaces on this
            // method's returned task.
            return await _excelDataFetcher.FetchAsync(definition, cancellationToken);
        }
    }
}
