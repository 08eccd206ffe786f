// Stand-in for Microsoft.Office.Interop.PowerPoint.Designs, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Designs
    {
        int Count { get; }
        Design this[object Index] { get; }
    }
}
