// Stand-in for Microsoft.Office.Interop.PowerPoint.ThreeDFormat, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface ThreeDFormat
    {
        Microsoft.Office.Core.MsoTriState Visible { get; set; }
    }
}
