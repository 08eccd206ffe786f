namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: linear axis.
/// </summary>
public sealed class LinearAxis : PlotAxis
{
    public AxisTickmarks? Tickmarks { get; set; }

    public LinearScale? Scale { get; set; }

    public AxisNumberFormat? NumberFormat { get; set; }
}
