namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects column type.
/// </summary>
public sealed class ColumnTypeTarget : RuleTarget
{
    public string? DimensionType { get; set; }
}
