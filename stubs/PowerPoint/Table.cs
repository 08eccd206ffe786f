// Stand-in for Microsoft.Office.Interop.PowerPoint.Table, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Table
    {
        Cell Cell(int Row, int Column);
        Columns Columns { get; }
        Rows Rows { get; }
    }
}
