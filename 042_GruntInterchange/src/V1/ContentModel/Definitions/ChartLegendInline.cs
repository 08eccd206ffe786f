namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: chart legend inline.
/// </summary>
public sealed class ChartLegendInline : ChartLegend
{
    public bool Visible { get; set; }

    public LegendPosition Position { get; set; }

    public LegendAlignment? Alignment { get; set; }

    public LegendSorting? Sorting { get; set; }

    public IReadOnlyList<string>? HiddenSeries { get; set; }
}
