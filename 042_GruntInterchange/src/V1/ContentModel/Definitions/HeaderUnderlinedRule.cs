/*
 * Settings for an underlined header: line color, width and thickness, margin, font and alignment.
 * All are nullable and stored without checks.
 */
namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies header underlined formatting.
/// </summary>
public sealed class HeaderUnderlinedRule : Rule
{
    public RuleColor? LineColor { get; set; }

    /// <summary>
    /// LineWidth and LineThickness are separate doubles; this class stores both without relating
    /// them.
    /// </summary>
    public double? LineWidth { get; set; }

    public double? LineThickness { get; set; }

    public IconMargin? Margin { get; set; }

    public RuleColor? FontColor { get; set; }

    public string? FontFamily { get; set; }

    public double? FontSize { get; set; }

    public bool? Bold { get; set; }

    public bool? Italic { get; set; }

    public bool? Underline { get; set; }

    public bool? Strikethrough { get; set; }

    public string? HorizontalAlignment { get; set; }

    public string? VerticalAlignment { get; set; }
}
