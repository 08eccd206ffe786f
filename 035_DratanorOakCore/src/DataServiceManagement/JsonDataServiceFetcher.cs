/*
 * Connects JSON data services to the JSON importer. CanFetch accepts only JsonDataService
 * instances. FetchAsync hands that service's definition and the cancellation token to ImportData
 * and returns its task directly.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DataImport;

namespace Dratanor.Oak.Core.DataServiceManagement;

/// <summary>
/// Fetches a JSON data service's data through the JSON importer.
/// </summary>
public sealed class JsonDataServiceFetcher(IJsonImporter jsonImporter) : IDataServiceFetcher
{
    private readonly IJsonImporter _jsonImporter = jsonImporter ?? throw new ArgumentNullException(nameof(jsonImporter));

    public bool CanFetch(IConnectedDataService dataService) => dataService is JsonDataService;

    /// <summary>
    /// Casts without checking, so call CanFetch first; another service type throws
    /// InvalidCastException.
    /// </summary>
    public Task<ExternalData> FetchAsync(IConnectedDataService dataService, CancellationToken cancellationToken)
        => _jsonImporter.ImportData(((JsonDataService)dataService).Definition, cancellationToken);
}
