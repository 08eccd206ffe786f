namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: plot waterfall.
/// </summary>
public sealed class PlotWaterfall : Plot
{
    public PrimaryOrientation PrimaryOrientation { get; set; }

    public WaterfallAxes? Axes { get; set; }

    public string? Direction { get; set; }

    public double? BarWidth { get; set; }

    public string? BorderColor { get; set; }

    public double? BorderThickness { get; set; }

    public IReadOnlyList<WaterfallSegmentRef>? DisabledGlue { get; set; }

    public IReadOnlyList<WaterfallSegmentRef>? ForcedGravity { get; set; }

    public IReadOnlyList<WaterfallConnector>? Connectors { get; set; }
}
