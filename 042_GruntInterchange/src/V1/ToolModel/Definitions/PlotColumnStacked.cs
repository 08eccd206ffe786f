namespace Grunt.Interchange.V1.ToolModel.Definitions;

/// <summary>
/// Part of the interchange tool model: a stacked column plot.
/// </summary>
public sealed class PlotColumnStacked : Plot
{
}
