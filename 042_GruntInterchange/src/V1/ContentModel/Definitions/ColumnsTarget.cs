namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects columns.
/// </summary>
public sealed class ColumnsTarget : RuleTarget
{
    public IReadOnlyList<string>? Keys { get; set; }
}
