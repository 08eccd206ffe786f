// Stand-in for Microsoft.Office.Interop.PowerPoint.Fonts, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Fonts
    {
        int Count { get; }
        Font this[object Index] { get; }
    }
}
