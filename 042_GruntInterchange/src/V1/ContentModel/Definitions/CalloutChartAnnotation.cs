/*
 * Settings for one callout annotation. Styles, shape, layer and target are free-form strings, and
 * the class validates none of them.
 */
namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: callout chart annotation.
/// </summary>
public sealed class CalloutChartAnnotation : ChartAnnotation
{
    public string? Text { get; set; }

    public string? ShapeType { get; set; }

    public string? RenderLayer { get; set; }

    public string? ArrowTipStyle { get; set; }

    public string? ArrowBaseStyle { get; set; }

    /// <summary>
    /// CategoryIndex and SeriesIndex are nullable ints; no range is checked here.
    /// </summary>
    public int? CategoryIndex { get; set; }

    public int? SeriesIndex { get; set; }

    public string? TargetType { get; set; }

    public string? OffsetDirection { get; set; }
}
