namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects match number.
/// </summary>
public sealed class MatchNumberTarget : RuleTarget
{
    public string? Operator { get; set; }

    public double Comparand { get; set; }

    public string? Context { get; set; }

    public string? ColumnKey { get; set; }

    public string? RowKey { get; set; }
}
