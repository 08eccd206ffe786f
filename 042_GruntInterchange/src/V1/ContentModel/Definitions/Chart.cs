namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A chart: its plots, theme and legend.
/// </summary>
public sealed class Chart : Component
{
    public ComponentTheme? Theme { get; set; }

    public IReadOnlyList<Plot>? Plots { get; set; }

    public ChartLegend? Legend { get; set; }
}
