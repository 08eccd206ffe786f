namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects zero value.
/// </summary>
public sealed class ZeroValueTarget : RuleTarget
{
    public string? ColumnKey { get; set; }

    public string? RowKey { get; set; }
}
