namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies transparency formatting.
/// </summary>
public sealed class TransparencyRule : Rule
{
    public double? Transparency { get; set; }
}
