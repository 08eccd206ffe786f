// Stand-in for Microsoft.Office.Interop.PowerPoint.ChartArea, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface ChartArea
    {
        double Height { get; set; }
        double Left { get; set; }
        double Top { get; set; }
        double Width { get; set; }
    }
}
