namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects negative value.
/// </summary>
public sealed class NegativeValueTarget : RuleTarget
{
    public string? ColumnKey { get; set; }

    public string? RowKey { get; set; }
}
