namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies fill formatting.
/// </summary>
public sealed class FillRule : Rule
{
    public RuleColor? Color { get; set; }

    public string? BlendingMode { get; set; }
}
