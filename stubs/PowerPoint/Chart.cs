// Stand-in for Microsoft.Office.Interop.PowerPoint.Chart, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Chart
    {
        Axes Axes(object Type, XlAxisGroup AxisGroup = XlAxisGroup.xlPrimary);
        ChartArea ChartArea { get; }
        ChartGroups ChartGroups(object Index);
        XlChartType ChartType { get; set; }
        PlotArea PlotArea { get; }
        SeriesCollection SeriesCollection(object Index);
    }
}
