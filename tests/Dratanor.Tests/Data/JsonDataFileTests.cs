/*
 * Writes a JSON data file to a unique temp path and reads it through JsonImporter with a
 * JsonFileReader and DataFactory. The tests then check the resulting columns, the formatted cell
 * text and the timestamp. xUnit makes a new instance per test and calls Dispose after it, so each
 * test's file is deleted. A last test round-trips an ApiDataSeries through the JSON context's
 * options.
 */
using System.Collections.Immutable;
using Dratanor.Data.Api;
using Dratanor.Data.Api.V1;
using Dratanor.Data.Primitives.Json;
using Dratanor.Data.Readers.Json;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.DataImport;
using Dratanor.Oak.Core.DataImport.Api.V1;
using Dratanor.Tests.PowerPoint;
using Xunit;

namespace Dratanor.Tests.Data;

/// <summary>
/// A JSON data file read through the JSON importer (its file reader and data factory, as the add-in composes them)
/// and turned into the data of a table.
/// </summary>
public sealed class JsonDataFileTests : IDisposable
{
    private readonly string _path = Path.Combine(Path.GetTempPath(), "dratanor-data-" + Guid.NewGuid().ToString("N") + ".json");

    /// <summary>
    /// NoCloudDirectories finds none, so the FileService has no cloud folders to consider.
    /// </summary>
    private readonly JsonFileReader _reader = new(new FileService(new NoCloudDirectories()));

    /// <summary>
    /// File.Delete does not throw for a missing file, which covers the test that never writes one.
    /// </summary>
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

        var importer = new JsonImporter(FakeHost.Create<IPageObjectFactory>(), new DataFactory(new DataConverter(new IndexBasedKeyMappingStrategy())),
            _reader, FakeHost.Create<IJsonUrlReader>());
        var before = DateTime.UtcNow;

        var data = await importer.ImportData(new JsonFileImportDefinition(new AbsoluteFilePath(_path)), CancellationToken.None);

        // Columns are named A and B by position, not taken from the header row.
        Assert.Equal(["A", "B"], data.Columns.Select(c => c.Name));
        string Cell(int column, int row) => data.GetCell(new CellDataKey(data.Columns[column].Key, data.Rows[row].Key)).Content.ToPlainText();
        // The "header" series is ordinary data in row 0.
        Assert.Equal("Region", Cell(0, 0));
        // 0.256 under "0.0%" is 25.6 with one decimal, followed by a percent sign.
        Assert.Equal("25.6%", Cell(1, 1));
        // The timestamp is taken during the import, not before the test started.
        Assert.True(data.Timestamp >= before);
    }

    [Fact]
    public async Task A_missing_file_is_reported_with_its_path()
    {
        var error = await Assert.ThrowsAsync<FileNotFoundException>(
            () => _reader.ReadDataFromFile(new JsonFileImportDefinition(new AbsoluteFilePath(_path)), CancellationToken.None));

        Assert.Contains(_path, error.Message);
    }

    [Fact]
    public void A_data_series_is_written_as_json_and_read_back()
    {
        var options = ApiDataV1JsonContext.Default.Options;

        var json = System.Text.Json.JsonSerializer.Serialize(new ApiDataSeries("north", ["North", 0.5]), options);
        var read = System.Text.Json.JsonSerializer.Deserialize<ApiDataSeries>(json, options)!;

        Assert.Equal("north", read.Name);
        // Values come back as a string and a double 0.5, so the two arrays compare equal.
        Assert.Equal(new object[] { "North", 0.5 }, read.Values);
    }
}
