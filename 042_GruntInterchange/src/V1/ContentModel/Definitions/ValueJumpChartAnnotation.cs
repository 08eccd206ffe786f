namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: value jump chart annotation.
/// </summary>
public sealed class ValueJumpChartAnnotation : ChartAnnotation
{
    public int FromCategoryIndex { get; set; }

    public int ToCategoryIndex { get; set; }

    public int? FromSeriesIndex { get; set; }

    public int? ToSeriesIndex { get; set; }
}
