// Stand-in for Microsoft.Office.Interop.PowerPoint.Guide, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Guide
    {
        void Delete();
        PpGuideOrientation Orientation { get; }
        float Position { get; set; }
    }
}
