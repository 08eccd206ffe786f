// Stand-in for Microsoft.Office.Interop.PowerPoint.LineFormat, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface LineFormat
    {
        MsoLineDashStyle DashStyle { get; set; }
        ColorFormat ForeColor { get; }
        float Transparency { get; set; }
        MsoTriState Visible { get; set; }
        float Weight { get; set; }
    }
}
