// Stand-in for Microsoft.Office.Interop.PowerPoint.Slides, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Slides
    {
        Slide AddSlide(int Index, CustomLayout pCustomLayout);
        int Count { get; }
        int InsertFromFile(string FileName, int Index, int SlideStart = 1, int SlideEnd = -1);
        Slide this[object Index] { get; }
    }
}
