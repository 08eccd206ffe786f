namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies font color conditional discrete formatting.
/// </summary>
public sealed class FontColorConditionalDiscreteRule : Rule
{
    public IReadOnlyList<FontColorConditionalDiscreteCondition>? Conditions { get; set; }

    public IconValueSource? ValueSource { get; set; }
}
