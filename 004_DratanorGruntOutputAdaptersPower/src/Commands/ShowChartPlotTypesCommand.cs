namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Shows the chart plot types to create a static chart from (a debug ribbon button bakes it).
    /// </summary>
    public sealed class ShowChartPlotTypesCommand
    {
    }
}
