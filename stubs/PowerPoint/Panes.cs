// Stand-in for Microsoft.Office.Interop.PowerPoint.Panes, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Panes
    {
        int Count { get; }
        Pane this[int Index] { get; }
    }
}
