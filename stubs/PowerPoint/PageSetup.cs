// Stand-in for Microsoft.Office.Interop.PowerPoint.PageSetup, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface PageSetup
    {
        float SlideHeight { get; set; }
        float SlideWidth { get; set; }
    }
}
