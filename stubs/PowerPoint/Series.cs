// Stand-in for Microsoft.Office.Interop.PowerPoint.Series, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Series
    {
        XlAxisGroup AxisGroup { get; set; }
        XlChartType ChartType { get; set; }
        DataLabels DataLabels(object Index);
        ChartFormat Format { get; }
        bool HasDataLabels { get; set; }
        string Name { get; set; }
        Points Points(object Index);
        object Values { get; set; }
        object XValues { get; set; }
    }
}
