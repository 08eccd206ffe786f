// Stand-in for Microsoft.Office.Interop.PowerPoint.DocumentWindow, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface DocumentWindow
    {
        MsoTriState Active { get; }
        Pane ActivePane { get; }
        int HWND { get; }
        Panes Panes { get; }
        int PointsToScreenPixelsX(float Points);
        int PointsToScreenPixelsY(float Points);
        Presentation Presentation { get; }
        Selection Selection { get; }
        int SplitHorizontal { get; set; }
        int SplitVertical { get; set; }
        View View { get; }
        PpViewType ViewType { get; set; }
    }
}
