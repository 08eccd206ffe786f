// Stand-in for Microsoft.Office.Interop.PowerPoint.TickLabels, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface TickLabels
    {
        ChartFont Font { get; }
        string NumberFormat { get; set; }
    }
}
