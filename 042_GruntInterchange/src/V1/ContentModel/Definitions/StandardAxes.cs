namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: standard axes.
/// </summary>
public sealed class StandardAxes
{
    public CategoryAxis? Category { get; set; }

    public PlotAxis? Value { get; set; }

    public PlotAxis? Value1 { get; set; }
}
