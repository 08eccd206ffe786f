// Stand-in for Microsoft.Office.Interop.PowerPoint.DocumentWindows, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface DocumentWindows
    {
        int Count { get; }
        DocumentWindow this[int Index] { get; }
    }
}
