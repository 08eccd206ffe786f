// Stand-in for Microsoft.Office.Interop.PowerPoint.Guides, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Guides
    {
        Guide Add(PpGuideOrientation Orientation, float Position);
        int Count { get; }
        Guide this[int Index] { get; }
    }
}
