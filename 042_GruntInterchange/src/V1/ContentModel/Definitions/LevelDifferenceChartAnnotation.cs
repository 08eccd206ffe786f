namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: level difference chart annotation.
/// </summary>
public sealed class LevelDifferenceChartAnnotation : ChartAnnotation
{
    public int FromCategoryIndex { get; set; }

    public int ToCategoryIndex { get; set; }

    public string? FromTargetType { get; set; }

    public string? ToTargetType { get; set; }

    public int? FromSeriesIndex { get; set; }

    public int? ToSeriesIndex { get; set; }

    public string? Placement { get; set; }
}
