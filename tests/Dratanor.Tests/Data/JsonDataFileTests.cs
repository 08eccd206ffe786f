using System.Collections.Immutable;
using Dratanor.Data.Api;
using Dratanor.Data.Api.V1;
using Dratanor.Data.Primitives.Json;
using Dratanor.Data.Readers.Json;
using Dratanor.Library.Serializable.Storage;
using Xunit;

namespace Dratanor.Tests.Data;

/// <summary>
/// A JSON data file read through the JSON reader and turned into the data of a table.
/// </summary>
public sealed class JsonDataFileTests : IDisposable
{
    private readonly string _path = Path.Combine(Path.GetTempPath(), "dratanor-data-" + Guid.NewGuid().ToString("N") + ".json");

    private readonly JsonFileReader _reader = new(new FileService(new NoCloudDirectories()));

    public void Dispose() => File.Delete(_path);

    private sealed class NoCloudDirectories : IFileServiceCloudDirectoryFinder
    {
        public ImmutableArray<IFileServiceCloudDirectory> FindDirectories() => [];
    }

    [Fact]
    public async Task A_data_file_is_read_into_data_with_its_number_formats()
    {
        // Property names in any case, and a trailing comma, as the context's options allow.
        File.WriteAllText(_path, """
            {
              "ApiVersion": "1",
              "name": "Sales",
              "data": [
                { "name": "header", "values": ["Region", "Total"] },
                { "name": "north", "values": ["North", 0.256] },
              ],
              "numberFormat": [[], ["", "0.0%"]]
            }
            """);

        var apiData = await _reader.ReadDataFromFile(new JsonFileImportDefinition(new AbsoluteFilePath(_path)), CancellationToken.None);
        var data = new DataConverter(new IndexBasedKeyMappingStrategy()).ConvertToRawData(apiData);

        Assert.Equal("Sales", apiData.Name);
        Assert.Equal(["A", "B"], data.Columns.Select(c => c.Name));
        Assert.Equal("Region", data[0, 0].Content.ToPlainText());
        Assert.Equal("25.6%", data[1, 1].Content.ToPlainText());
    }

    [Fact]
    public async Task A_missing_file_is_reported_with_its_path()
    {
        var error = await Assert.ThrowsAsync<FileNotFoundException>(
            () => _reader.ReadDataFromFile(new JsonFileImportDefinition(new AbsoluteFilePath(_path)), CancellationToken.None));

        Assert.Contains(_path, error.Message);
    }
}
