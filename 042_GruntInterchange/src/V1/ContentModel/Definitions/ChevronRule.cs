/*
 * Settings for chevron shapes: colors, border, skew, direction, size modes, margin, alignment and
 * label font. All are nullable, with no logic or defaults.
 */
namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies chevron formatting.
/// </summary>
public sealed class ChevronRule : Rule
{
    public RuleColor? FillColor { get; set; }

    public RuleColor? BorderColor { get; set; }

    public double? BorderThickness { get; set; }

    /// <summary>
    /// Skew is a bare double; no unit or range is enforced here.
    /// </summary>
    public double? Skew { get; set; }

    public bool? FirstFlat { get; set; }

    public string? Direction { get; set; }

    public double? Width { get; set; }

    public string? WidthMode { get; set; }

    public double? Height { get; set; }

    public string? HeightMode { get; set; }

    public IconMargin? Margin { get; set; }

    public string? HorizontalAlignment { get; set; }

    public string? VerticalAlignment { get; set; }

    public LabelFontSettings? LabelFont { get; set; }
}
