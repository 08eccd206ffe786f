namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies fill darkness formatting.
/// </summary>
public sealed class FillDarknessRule : Rule
{
    public double? Strength { get; set; }
}
