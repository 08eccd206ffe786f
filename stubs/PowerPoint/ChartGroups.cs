// Stand-in for Microsoft.Office.Interop.PowerPoint.ChartGroups, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface ChartGroups
    {
        int Count { get; }
        ChartGroup Item(object Index);
    }
}
