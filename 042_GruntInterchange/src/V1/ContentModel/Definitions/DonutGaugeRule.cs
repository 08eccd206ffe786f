/*
 * Settings for a donut gauge: colors, angles, thickness, label, value range, size and alignment.
 * Every property is nullable, so anything unset stays null.
 */
namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies donut gauge formatting.
/// </summary>
public sealed class DonutGaugeRule : Rule
{
    public RuleColor? PrimaryColor { get; set; }

    public RuleColor? SecondaryColor { get; set; }

    public RuleColor? BorderColor { get; set; }

    public double? BorderThickness { get; set; }

    /// <summary>
    /// StartAngle and SweepAngle are bare doubles; no unit or range is checked here.
    /// </summary>
    public double? StartAngle { get; set; }

    public double? SweepAngle { get; set; }

    public double? Thickness { get; set; }

    public string? CornerStyle { get; set; }

    public string? FillMode { get; set; }

    public bool? ShowLabel { get; set; }

    public LabelFontSettings? LabelFont { get; set; }

    /// <summary>
    /// Min and Max are stored independently, and nothing here orders them.
    /// </summary>
    public double? Min { get; set; }

    public double? Max { get; set; }

    public double? Width { get; set; }

    public string? WidthMode { get; set; }

    public double? Height { get; set; }

    public string? HeightMode { get; set; }

    public IconMargin? Margin { get; set; }

    public IconValueSource? ValueSource { get; set; }

    public string? HorizontalAlignment { get; set; }

    public string? VerticalAlignment { get; set; }
}
