// Stand-in for Microsoft.Office.Interop.PowerPoint.DataLabels, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface DataLabels
    {
        int Count { get; }
        DataLabel Item(object Index);
    }
}
