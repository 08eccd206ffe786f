namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: numeric axes.
/// </summary>
public sealed class NumericAxes
{
    public PlotAxis? X { get; set; }

    public PlotAxis? Y { get; set; }

    public PlotAxis? X1 { get; set; }

    public PlotAxis? Y1 { get; set; }
}
