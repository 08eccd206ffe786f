/*
 * A target with optional column and row keys, both nullable strings.
 */
namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects empty.
/// </summary>
public sealed class EmptyTarget : RuleTarget
{
    public string? ColumnKey { get; set; }

    public string? RowKey { get; set; }
}
