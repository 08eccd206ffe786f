namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects match text.
/// </summary>
public sealed class MatchTextTarget : RuleTarget
{
    public string? Operator { get; set; }

    public string? Comparand { get; set; }

    public string? Context { get; set; }

    public string? ColumnKey { get; set; }

    public string? RowKey { get; set; }
}
