namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies merge formatting.
/// </summary>
public sealed class MergeRule : Rule
{
    public string? Mode { get; set; }

    public string? Direction { get; set; }
}
