namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies fill conditional discrete formatting.
/// </summary>
public sealed class FillConditionalDiscreteRule : Rule
{
    public IReadOnlyList<FillConditionalDiscreteCondition>? Conditions { get; set; }

    public IconValueSource? ValueSource { get; set; }

    public string? BlendingMode { get; set; }
}
