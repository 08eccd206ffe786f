// Stand-in for Microsoft.Office.Interop.PowerPoint.XlAxisType, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the values the add-in uses.

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum XlAxisType
    {
        xlCategory = 1,
        xlValue = 2,
        xlSeriesAxis = 3,
    }
}
