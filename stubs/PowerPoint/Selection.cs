// Stand-in for Microsoft.Office.Interop.PowerPoint.Selection, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Selection
    {
        bool HasChildShapeRange { get; }
        object Parent { get; }
        ShapeRange ShapeRange { get; }
        SlideRange SlideRange { get; }
        PpSelectionType Type { get; }
        void Unselect();
    }
}
