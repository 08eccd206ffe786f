namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: waterfall axes.
/// </summary>
public sealed class WaterfallAxes
{
    public CategoryAxis? Category { get; set; }

    public PlotAxis? Value { get; set; }
}
