namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// One named value of a data series.
/// </summary>
public sealed class DataPoint
{
    public string? Key { get; set; }

    public CellValue Value { get; set; }
}
