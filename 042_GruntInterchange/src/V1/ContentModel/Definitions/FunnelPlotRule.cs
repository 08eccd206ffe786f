namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies funnel plot formatting.
/// </summary>
public sealed class FunnelPlotRule : Rule
{
    public string? Direction { get; set; }

    public RuleColor? FillColor { get; set; }

    public IconMargin? Margin { get; set; }

    public string? LabelPlacement { get; set; }

    public string? VerticalAlignment { get; set; }

    public bool? AutoHideLabels { get; set; }
}
