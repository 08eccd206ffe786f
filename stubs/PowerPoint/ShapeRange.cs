// Stand-in for Microsoft.Office.Interop.PowerPoint.ShapeRange, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface ShapeRange
    {
        void Copy();
        int Count { get; }
        void Cut();
        void Delete();
        ShapeRange Duplicate();
        FillFormat Fill { get; }
        Shape Group();
        object Parent { get; }
        void Select(MsoTriState Replace = MsoTriState.msoTrue);
        void ZOrder(MsoZOrderCmd ZOrderCmd);
        Shape this[object Index] { get; }
    }
}
