// Stand-in for Microsoft.Office.Interop.PowerPoint.XlAxisGroup, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the values the add-in uses.

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum XlAxisGroup
    {
        xlPrimary = 1,
        xlSecondary = 2,
    }
}
