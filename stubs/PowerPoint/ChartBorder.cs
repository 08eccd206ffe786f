// Stand-in for Microsoft.Office.Interop.PowerPoint.ChartBorder, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface ChartBorder
    {
        object Color { get; set; }
        object LineStyle { get; set; }
        object Weight { get; set; }
    }
}
