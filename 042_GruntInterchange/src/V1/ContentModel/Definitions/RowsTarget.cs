namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects rows.
/// </summary>
public sealed class RowsTarget : RuleTarget
{
    public IReadOnlyList<string>? Keys { get; set; }
}
