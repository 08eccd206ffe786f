namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies simple icon formatting.
/// </summary>
public sealed class SimpleIconRule : Rule
{
    public IconReference? Icon { get; set; }

    public RuleColor? FillColor { get; set; }

    public double? Width { get; set; }

    public string? WidthMode { get; set; }

    public double? Height { get; set; }

    public string? HeightMode { get; set; }

    public IconMargin? Margin { get; set; }

    public IconPlacement? Placement { get; set; }

    public IconValueSource? ValueSource { get; set; }
}
