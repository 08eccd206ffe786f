namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: plot mekko.
/// </summary>
public sealed class PlotMekko : Plot
{
    public PrimaryOrientation PrimaryOrientation { get; set; }

    public IReadOnlyList<SeriesGroup>? Groups { get; set; }
}
