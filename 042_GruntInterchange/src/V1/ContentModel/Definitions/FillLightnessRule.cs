namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies fill lightness formatting.
/// </summary>
public sealed class FillLightnessRule : Rule
{
    public double? Strength { get; set; }
}
