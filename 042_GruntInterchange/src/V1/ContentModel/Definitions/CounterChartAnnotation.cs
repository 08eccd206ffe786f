namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: counter chart annotation.
/// </summary>
public sealed class CounterChartAnnotation : ChartAnnotation
{
    public string? Text { get; set; }

    public string? RenderLayer { get; set; }

    public int? CategoryIndex { get; set; }

    public int? SeriesIndex { get; set; }

    public string? TargetType { get; set; }

    public string? OffsetDirection { get; set; }

    public int? InsertionNumber { get; set; }
}
