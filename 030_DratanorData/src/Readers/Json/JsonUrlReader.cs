using System.Net.Http;
using System.Text.Json;
using Dratanor.Data.Api.V1;
using Dratanor.Data.Primitives.Json;

namespace Dratanor.Data.Readers.Json;

/// <summary>
/// JSON URL data reader implementation.
/// </summary>
public sealed class JsonUrlReader : IJsonUrlReader
{
    private readonly HttpClient _httpClient;

    /// <summary>
    /// Initializes a new instance of the <see cref="JsonUrlReader"/> class.
    /// </summary>
    public JsonUrlReader(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    /// <inheritdoc />
    public async Task<ApiData> ReadDataFromUrl(JsonUrlImportDefinition definition, CancellationToken cancellationToken)
    {
        // Non-success status codes throw from GetStringAsync; the token cancels the download.
        var json = await _httpClient.GetStringAsync(definition.Url, cancellationToken);
        // Unlike the file reader this uses default reflection-based options, so property names
        // match case-sensitively.
        var result = JsonSerializer.Deserialize<ApiData>(json, (JsonSerializerOptions?)null);
        return result ?? throw new InvalidOperationException("Could not deserialize the data");
    }
}
