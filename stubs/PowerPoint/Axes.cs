// Stand-in for Microsoft.Office.Interop.PowerPoint.Axes, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Axes
    {
        int Count { get; }
        Axis Item(XlAxisType Type, XlAxisGroup AxisGroup = XlAxisGroup.xlPrimary);
    }
}
