// Stand-in for Microsoft.Office.Interop.PowerPoint.SlideRange, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface SlideRange
    {
        int Count { get; }
        Slide Item(object Index);
        void MoveTo(int toPos);
        object Parent { get; }
    }
}
