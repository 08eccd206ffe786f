namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: plot standard.
/// </summary>
public sealed class PlotStandard : Plot
{
    public SeriesType DefaultSeriesType { get; set; }

    public PrimaryOrientation PrimaryOrientation { get; set; }

    public IReadOnlyList<SeriesGroup>? Groups { get; set; }

    public StandardAxes? Axes { get; set; }
}
