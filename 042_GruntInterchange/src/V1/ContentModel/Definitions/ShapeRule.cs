namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies shape formatting.
/// </summary>
public sealed class ShapeRule : Rule
{
    public string? ShapeType { get; set; }

    public RuleColor? FillColor { get; set; }

    public RuleColor? BorderColor { get; set; }

    public double? BorderThickness { get; set; }

    public double? Width { get; set; }

    public string? WidthMode { get; set; }

    public double? Height { get; set; }

    public string? HeightMode { get; set; }

    public ShapeMargin? Margin { get; set; }

    public string? HorizontalAlignment { get; set; }

    public string? VerticalAlignment { get; set; }

    public LabelFontSettings? LabelFont { get; set; }
}
