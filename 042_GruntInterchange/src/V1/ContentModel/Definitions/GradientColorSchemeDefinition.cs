namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A scheme of colours blended along a gradient.
/// </summary>
public sealed class GradientColorSchemeDefinition : ColorSchemeDefinition
{
    public IReadOnlyList<GradientColorStop>? Colors { get; set; }
}
