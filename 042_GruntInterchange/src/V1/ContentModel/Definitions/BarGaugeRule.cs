/*
 * A plain settings bag for a bar gauge. Every property is nullable with a public setter and there
 * is no logic, so any value left unset stays null.
 */
namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies bar gauge formatting.
/// </summary>
public sealed class BarGaugeRule : Rule
{
    public RuleColor? PrimaryColor { get; set; }

    public RuleColor? SecondaryColor { get; set; }

    public RuleColor? BorderColor { get; set; }

    public double? CornerRadius { get; set; }

    public double? BorderThickness { get; set; }

    public string? LabelPlacement { get; set; }

    /// <summary>
    /// Min and Max are independent; this class relates them neither to each other nor to
    /// ValueSource.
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
