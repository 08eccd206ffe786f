namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies border formatting.
/// </summary>
public sealed class BorderRule : Rule
{
    public RuleColor? Color { get; set; }

    public double Thickness { get; set; }

    public string? LineStyle { get; set; }

    public BorderEdges? Edges { get; set; }
}
