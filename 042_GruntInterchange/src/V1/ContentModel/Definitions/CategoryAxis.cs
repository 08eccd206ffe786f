namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: category axis.
/// </summary>
public sealed class CategoryAxis : PlotAxis
{
    public HexColor? LineColor { get; set; }
}
