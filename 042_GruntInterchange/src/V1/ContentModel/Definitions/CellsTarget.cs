namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects cells.
/// </summary>
public sealed class CellsTarget : RuleTarget
{
    public IReadOnlyList<string[]>? Cells { get; set; }
}
