namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A scheme of separate colours (#RRGGBB).
/// </summary>
public sealed class DiscreteColorSchemeDefinition : ColorSchemeDefinition
{
    public IReadOnlyList<string>? Colors { get; set; }
}
