// Stand-in for Microsoft.Office.Interop.PowerPoint.ChartFont, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface ChartFont
    {
        object Bold { get; set; }
        object Color { get; set; }
        object Italic { get; set; }
        object Size { get; set; }
    }
}
