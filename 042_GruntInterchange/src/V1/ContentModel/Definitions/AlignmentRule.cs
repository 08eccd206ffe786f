namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies alignment formatting.
/// </summary>
public sealed class AlignmentRule : Rule
{
    public string? Horizontal { get; set; }

    public string? Vertical { get; set; }
}
