// Stand-in for Microsoft.Office.Interop.PowerPoint.PpSelectionType, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the values the add-in uses.

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSelectionType
    {
    }
}
