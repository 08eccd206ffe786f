// Stand-in for Microsoft.Office.Interop.PowerPoint.LineFormat, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface LineFormat
    {
        Microsoft.Office.Core.MsoLineDashStyle DashStyle { get; set; }
        ColorFormat ForeColor { get; }
        float Transparency { get; set; }
        Microsoft.Office.Core.MsoTriState Visible { get; set; }
        float Weight { get; set; }
    }
}
