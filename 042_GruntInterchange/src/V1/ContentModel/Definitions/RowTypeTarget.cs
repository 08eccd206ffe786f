namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects row type.
/// </summary>
public sealed class RowTypeTarget : RuleTarget
{
    public string? DimensionType { get; set; }
}
