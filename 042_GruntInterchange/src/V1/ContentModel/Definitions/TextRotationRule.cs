namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies text rotation formatting.
/// </summary>
public sealed class TextRotationRule : Rule
{
    public double? Angle { get; set; }
}
