namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects empty dimension.
/// </summary>
public sealed class EmptyDimensionTarget : RuleTarget
{
    public string? Direction { get; set; }
}
