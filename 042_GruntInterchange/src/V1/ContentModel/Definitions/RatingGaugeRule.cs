namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies rating gauge formatting.
/// </summary>
public sealed class RatingGaugeRule : Rule
{
    public IconReference? Icon { get; set; }

    public int? IconCount { get; set; }

    public RuleColor? PrimaryColor { get; set; }

    public RuleColor? SecondaryColor { get; set; }

    public double? Min { get; set; }

    public double? Max { get; set; }

    public IconMargin? Margin { get; set; }

    public string? HorizontalAlignment { get; set; }

    public string? VerticalAlignment { get; set; }

    public IconValueSource? ValueSource { get; set; }
}
