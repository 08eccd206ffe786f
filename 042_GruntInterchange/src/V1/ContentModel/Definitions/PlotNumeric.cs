namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: plot numeric.
/// </summary>
public sealed class PlotNumeric : Plot
{
    public NumericAxes? Axes { get; set; }
}
