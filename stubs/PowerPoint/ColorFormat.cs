// Stand-in for Microsoft.Office.Interop.PowerPoint.ColorFormat, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface ColorFormat
    {
        int RGB { get; set; }
    }
}
