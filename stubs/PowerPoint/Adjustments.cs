// Stand-in for Microsoft.Office.Interop.PowerPoint.Adjustments, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Adjustments
    {
        int Count { get; }
        float this[int Index] { get; set; }
    }
}
