namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A row or column of a table: its key, size and semantic type.
/// </summary>
public abstract class DimensionDefinition
{
    public string? Key { get; set; }

    public string? Unit { get; set; }

    public double Value { get; set; }

    public bool Hidden { get; set; }

    public string? DimensionType { get; set; }
}
