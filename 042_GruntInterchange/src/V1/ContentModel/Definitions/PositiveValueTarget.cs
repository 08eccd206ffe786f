namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects positive value.
/// </summary>
public sealed class PositiveValueTarget : RuleTarget
{
    public string? ColumnKey { get; set; }

    public string? RowKey { get; set; }
}
