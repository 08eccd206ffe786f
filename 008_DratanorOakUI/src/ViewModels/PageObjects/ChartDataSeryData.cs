using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Color = System.Windows.Media.Color;

namespace Dratanor.Oak.UI.ViewModels.PageObjects
{
    /// <summary>
    /// What the chart data editor shows for one series: its place in the list, its result, the
    /// plot it belongs to, its colour and the chart's direction.
    /// </summary>
    public sealed record ChartDataSeryData(int Index, SeriesResult Result, PlotDefinitionResult PlotDefinitionResult, Color Color, ChartDirection ChartDirection);
}
