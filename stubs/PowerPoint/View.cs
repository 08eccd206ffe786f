// Stand-in for Microsoft.Office.Interop.PowerPoint.View, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface View
    {
        void GotoSlide(int Index);
    }
}
