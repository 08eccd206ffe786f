namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// One edge of a static border.
/// </summary>
public sealed class StaticBorderEdge
{
    public RuleColor? Color { get; set; }

    public string? LineStyle { get; set; }

    public double Thickness { get; set; }
}
