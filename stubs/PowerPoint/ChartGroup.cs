// Stand-in for Microsoft.Office.Interop.PowerPoint.ChartGroup, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface ChartGroup
    {
        int GapWidth { get; set; }
        int Overlap { get; set; }
    }
}
