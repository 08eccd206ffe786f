/*
 * Settings for harvey ball icons: step count, border, two colors, size, margin, value source and
 * placement. All are nullable.
 */
namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies harvey ball formatting.
/// </summary>
public sealed class HarveyBallRule : Rule
{
    /// <summary>
    /// Steps is a nullable int; this class enforces no minimum.
    /// </summary>
    public int? Steps { get; set; }

    public bool? ShowBorder { get; set; }

    public RuleColor? PrimaryColor { get; set; }

    public RuleColor? SecondaryColor { get; set; }

    public double? Width { get; set; }

    public string? WidthMode { get; set; }

    public double? Height { get; set; }

    public string? HeightMode { get; set; }

    public IconMargin? Margin { get; set; }

    public IconValueSource? ValueSource { get; set; }

    public IconPlacement? Placement { get; set; }
}
