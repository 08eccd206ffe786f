/*
 * Reads API data from a JSON file named by an import definition. The definition's path is first
 * resolved to a local absolute path through the injected file service. The file is then opened and
 * deserialized with the V1 JSON context. A path that cannot be resolved becomes an exception
 * before any file is opened.
 */
using System.Text.Json;
using Dratanor.Data.Api.V1;
using Dratanor.Data.Primitives.Json;
using Dratanor.Library.Serializable.Storage;
using IOFile = System.IO.File;
using IOFileNotFoundException = System.IO.FileNotFoundException;
using IOFileStream = System.IO.FileStream;

namespace Dratanor.Data.Readers.Json;

/// <summary>
/// JSON file data reader implementation.
/// </summary>
public sealed class JsonFileReader : IJsonFileReader
{
    private readonly IFileService _fileService;

    /// <summary>
    /// Initializes a new instance of the <see cref="JsonFileReader"/> class.
    /// </summary>
    public JsonFileReader(IFileService fileService)
    {
        _fileService = fileService;
    }

    private AbsoluteFilePath ExtractFilePath(JsonFileImportDefinition? definition)
    {
        if (definition is not { } def)
        {
            const string message = "JSON import currently only support file definitions.";
            throw new InvalidOperationException(message);
        }
        // A non-null result becomes the absolute path, and a null result falls through to the two
        // error cases below.
        var path = _fileService.GetLocalFilePath(def.Filepath);
        if (path is { } valid) { return new AbsoluteFilePath(valid); }
        // A OneDriveFilePath with no local result gets its own message, and any other unresolved
        // path is reported as file not found.
        if (def.Filepath is OneDriveFilePath)
        {
            const string message = $"JSON import currently don't support SharePoint-files that are not mapped to local files.";
            throw new InvalidOperationException(message);
        }
        else
        {
            var message = $"Could not find the file at path: [{def.Filepath}]";
            throw new IOFileNotFoundException(message);
        }
    }

    private static Task<ApiData> ReadFromFile(AbsoluteFilePath filePath, CancellationToken cancellationToken)
    {
        using var stream = IOFile.OpenRead(filePath.Path);
        // Deserialization runs synchronously on the open stream, so the result is wrapped with
        // Task.FromResult and the stream is disposed when the method returns.
        var value = JsonSerializer.Deserialize(stream, ApiDataV1JsonContext.Default.ApiData);
        if (value is { } valid) { return Task.FromResult(valid); }

        throw new InvalidOperationException("Could not deserialize the data");
    }

    /// <inheritdoc />
    public Task<ApiData> ReadDataFromFile(JsonFileImportDefinition definition, CancellationToken cancellationToken)
    {
        var path = ExtractFilePath(definition);
        return ReadFromFile(path, cancellationToken);
    }
}
