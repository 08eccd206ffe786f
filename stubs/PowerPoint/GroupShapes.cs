// Stand-in for Microsoft.Office.Interop.PowerPoint.GroupShapes, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface GroupShapes
    {
        int Count { get; }
        Shape Item(object Index);
        [System.Runtime.CompilerServices.IndexerName("_Default")] Shape this[object Index] { get; }
    }
}
