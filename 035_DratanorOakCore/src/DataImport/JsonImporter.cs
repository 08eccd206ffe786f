/*
 * Imports JSON either as raw external data or as a table page object with its data service. Both
 * public methods first read the source through ReadData, which picks a file reader or a URL reader
 * from the definition's runtime type. The result is then handed to the data factory or the page
 * object factory.
 */
using System.Threading;
using System.Threading.Tasks;

using Dratanor.Oak.Core.DataImport.Api.V1;

using Dratanor.Data.Api.V1;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Json;
using Dratanor.Data.Readers.Json;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.DataImport;

public sealed class JsonImporter : IJsonImporter
{
    private readonly IDataFactory _dataFactory;
    private readonly IJsonFileReader _jsonFileReader;
    private readonly IJsonUrlReader _jsonUrlReader;
    private readonly IPageObjectFactory _pageObjectFactory;

    public JsonImporter(IPageObjectFactory pageObjectFactory
        , IDataFactory dataFactory
        , IJsonFileReader jsonFileReader
        , IJsonUrlReader jsonUrlReader)
    {
        _pageObjectFactory = pageObjectFactory;
        _dataFactory = dataFactory;
        _jsonFileReader = jsonFileReader;
        _jsonUrlReader = jsonUrlReader;
    }

    /// <summary>
    /// The file and URL definition types are tested in this order. Any other IJsonImportDefinition
    /// implementation throws NotSupportedException before anything is read.
    /// </summary>
    private async Task<ApiData> ReadData(IJsonImportDefinition definition, CancellationToken cancellationToken)
    {
        return definition switch
        {
            JsonFileImportDefinition fileImport => await _jsonFileReader.ReadDataFromFile(fileImport, cancellationToken),
            JsonUrlImportDefinition urlImport => await _jsonUrlReader.ReadDataFromUrl(urlImport, cancellationToken),
            _ => throw new NotSupportedException($"Unsupported json read definition: [{definition}]")
        };
    }

    /// <summary>
    /// Returns only the data wrapped by the data factory, without creating a page object or a data
    /// service.
    /// </summary>
    public async Task<ExternalData> ImportData(IJsonImportDefinition definition, CancellationToken cancellationToken)
    {
        var jsonData = await ReadData(definition, cancellationToken);
        return _dataFactory.CreateExternalData(jsonData);
    }

    /// <summary>
    /// A new JsonDataServiceFactory is created on every call. The page object factory uses it
    /// together with the original definition and the data that was read.
    /// </summary>
    public async Task<(IPageObject PageObject, IDataService DataService)> ImportObject(IJsonImportDefinition definition,
        CancellationToken cancellationToken)
    {
        var jsonData = await ReadData(definition, cancellationToken);

        // The factory is not reused, so each imported object gets its own data service.
        var dataServiceFactory = new JsonDataServiceFactory();
        var (pageObject, dataService) = _pageObjectFactory.CreateTableObject(dataServiceFactory, definition, jsonData);
        return (pageObject, dataService);
    }
}
