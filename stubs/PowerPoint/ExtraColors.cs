// Stand-in for Microsoft.Office.Interop.PowerPoint.ExtraColors, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface ExtraColors
    {
        void Add(int Type);
        int Count { get; }
        int this[int Index] { get; }
    }
}
