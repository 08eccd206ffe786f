namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: value line chart annotation.
/// </summary>
public sealed class ValueLineChartAnnotation : ChartAnnotation
{
    public string? Mode { get; set; }

    public double? Value { get; set; }
}
