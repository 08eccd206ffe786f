namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: chart axis break.
/// </summary>
public sealed class ChartAxisBreak
{
    public double AxisRatio { get; set; }

    public double SizeRatio { get; set; }
}
