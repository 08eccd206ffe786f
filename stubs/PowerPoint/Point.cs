// Stand-in for Microsoft.Office.Interop.PowerPoint.Point, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Point
    {
        ChartFormat Format { get; }
        Interior Interior { get; }
    }
}
