// Stand-in for Microsoft.Office.Interop.PowerPoint.ShapeRange, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface ShapeRange
    {
        object Parent { get; }
        void Copy();
        int Count { get; }
        void Cut();
        void Delete();
        ShapeRange Duplicate();
        FillFormat Fill { get; }
        Shape Group();
        void Select(Microsoft.Office.Core.MsoTriState Replace = Microsoft.Office.Core.MsoTriState.msoTrue);
        void ZOrder(Microsoft.Office.Core.MsoZOrderCmd ZOrderCmd);
        Shape this[object Index] { get; }
    }
}
